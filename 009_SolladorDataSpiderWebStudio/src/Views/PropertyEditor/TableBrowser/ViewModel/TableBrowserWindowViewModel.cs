/*
 * Window-level view model that holds fixed display options and builds the table browser view model
 * and the select command around one configuration field. The command is given the browser's own
 * list pane, so it acts on whatever table is picked in that pane.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class TableBrowserWindowViewModel : StudioBaseViewModel
    {
        private readonly string header;
        private readonly bool isTableSelectEnabled;
        private readonly bool isSelectButtonVisible;
        private readonly SelectCommand selectCommand;
        private readonly TableBrowserControlViewModel tableBrowserControlViewModel;

        public TableBrowserWindowViewModel(StudioContext context, ConfigElementField field, string header, string currentTableName, bool isTableSelectEnabled, bool isSelectButtonVisible)
            : base(context)
        {
            this.header = header;
            this.isTableSelectEnabled = isTableSelectEnabled;
            this.isSelectButtonVisible = isSelectButtonVisible;
            this.tableBrowserControlViewModel = new TableBrowserControlViewModel(context, field, currentTableName);
            // isTableSelectEnabled is passed into the command, which returns it from CanExecute;
            // this class does not read it again.
            this.selectCommand = new SelectCommand(field, this.tableBrowserControlViewModel.TableListPaneViewModel, isTableSelectEnabled);
        }

        public string Header
        {
            get { return header; }
        }

        /// <summary>
        /// Collapsed rather than Hidden, so a hidden select button takes no layout space.
        /// </summary>
        public Visibility SelectButtonVisibility
        {
            get { return isSelectButtonVisible ? Visibility.Visible : Visibility.Collapsed; }
        }

        public TableBrowserControlViewModel TableBrowserControlViewModel
        {
            get { return tableBrowserControlViewModel; }
        }

        public System.Windows.Input.ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        /// <summary>
        /// Pass-through to the browser view model; the callback runs only if the fetched names are
        /// actually applied.
        /// </summary>
        public void GetTableNames(string selectedTableName, Action callback)
        {
            tableBrowserControlViewModel.GetTableNames(selectedTableName, callback);
        }
    }
}
