/*
 * Disposable designer view model that sets up its commands through a menu provider.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using System;

	public interface IDesignerPartViewModel : IDisposable
	{
		void SetupCommands(IMenuProvider provider);
	}
}
