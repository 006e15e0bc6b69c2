/*
 * Menu host for designer parts: settable extension menus and extra tool menu items, with separate
 * refresh calls for common and extension menus.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

	public interface IMenuProvider
	{
		MenuItemContainerViewModel[] ExtensionMenus { get; set; }
		CommandMenuItemViewModel[] AdditionalToolMenuItems { get; set; }
		void RefreshCommonMenus();
		void RefreshExtensionMenus();
	}
}
