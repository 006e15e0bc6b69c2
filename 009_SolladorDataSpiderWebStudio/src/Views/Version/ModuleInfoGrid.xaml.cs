/*
 * Grid that shows module information. When its Loaded event fires, after the constructor has built
 * it from XAML, the shared grid helpers add select-all and copy key handlers and a copy context
 * menu.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
	/// <summary>
	/// Grid that shows information about modules.
	/// </summary>
	public partial class ModuleInfoGrid : XamGrid
	{
	    public ModuleInfoGrid()
		{
			InitializeComponent();
            Loaded += OnLoaded;
		}

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            XamGridUtil.AddSelectAllKeyHandler(this);
            XamGridUtil.AddCopyKeyHandler(this);
            XamGridUtil.AddCopyContextMenu(this);
        }
	}
}
