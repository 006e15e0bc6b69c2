/*
 * View model contract for one open editor. It exposes title, icon URI, related model, editor kind,
 * project, script and canvas view model. It can add extension menu commands and loads tool palette
 * categories through a callback that receives the list. Through IDesignerPartViewModel it also
 * sets up commands and is disposable.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using Sollador.DataSpider.Framework.DataObjects;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
	using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
	using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

	using System;
	using System.Collections.Generic;

	public interface IEditorViewModel : IDesignerPartViewModel, IDisposable
	{
		string Title { get; }
		string IconUri { get; }
		DataModel RelatedModel { get; }
		EditorType EditorType { get; }
		ProjectModel Project { get; }
		ScriptContent Script { get; }
		EditorCanvasViewModel CanvasViewModel { get; }
		void SetupExtensionMenuCommands(IMenuProvider provider);
		void LoadToolPaletteItemCategories(Action<List<PaletteItemCategoryViewModel>> loaded);
		void Initialize();
	}
}
