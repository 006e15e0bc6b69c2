/*
 * Command that applies the table selected in the list pane to a configuration field. It invokes
 * the field's setDataBaseTablename action with that name as a single string argument.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class SelectCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        private readonly ConfigElementField field;
        private readonly TableListPaneViewModel viewModel;
        private readonly bool isTableSelectEnabled;

        public SelectCommand(ConfigElementField field, TableListPaneViewModel viewModel, bool isTableSelectEnabled)
        {
            this.field = field;
            this.viewModel = viewModel;
            this.isTableSelectEnabled = isTableSelectEnabled;
        }

        /// <summary>
        /// Availability is fixed at construction and CanExecuteChanged is never raised here, so the
        /// enabled state cannot change later.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return isTableSelectEnabled;
        }

        /// <summary>
        /// Reads the pane's selected name at execution time rather than at construction; the empty
        /// response callback discards any reply.
        /// </summary>
        public void Execute(object parameter)
        {
            MethodInvocationParam param = new MethodInvocationParam("setDataBaseTablename");
            param.AddArgument(
                new MethodInvocationArgument()
                {
                    Type = "string",
                    Value = viewModel.SelectedTableName,
                }
            );
            field.OnActionPerformed(param, response => { });
        }
    }
}
