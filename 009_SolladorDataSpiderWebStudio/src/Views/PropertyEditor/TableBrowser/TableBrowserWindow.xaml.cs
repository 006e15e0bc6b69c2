/*
 * Dialog window whose two button handlers both only close it; neither handler reads or applies a
 * table selection itself.
 */
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using Infragistics.Controls.Interactions;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableBrowserWindow : XamDialogWindow
    {
        public TableBrowserWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the window just like the close button does, without acting on the chosen table.
        /// </summary>
        public void OnSelectButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
