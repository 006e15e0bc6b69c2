/*
 * Minimal view model for the palette viewer: it passes the designer context to its base, and
 * Dispose and SetupCommands do nothing.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
	public class ToolPaletteViewModell : DesignerBaseViewModel, IViewerViewModel {
		public ToolPaletteViewModell(DesignerContext context) : base(context) {
		}

		public void Dispose() {
		}

		public void SetupCommands(IMenuProvider provider) {
		}
	}
}
