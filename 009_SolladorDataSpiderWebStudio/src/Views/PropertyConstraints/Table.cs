/*
 * Builds a button or link that opens a modal table browser window for a config field. It also
 * holds two small adapters that turn a column-producing delegate into a TableColumnProvider for
 * grid columns and WPF DataGrid columns. The factory reads the field's constraint when it creates
 * the editor and again on each click. The browser first loads table names and shows the dialog
 * only from that load's callback. It has no column or cell-editor form.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    #region TableBrowserFactory

    public class TableBrowserFactory : FieldConstraintEditorFactory
    {
        /// <summary>
        /// The "buttonType" entry must be "button" or "link". Any other value, including a missing
        /// one, throws InvalidOperationException before any button exists.
        /// </summary>
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            ActionButton actionButton = null;
            switch ((string) field.FieldConstraint["buttonType"])
            {
                case "button":
                    actionButton = new ActionButton(field.Property, context);
                    break;
                case "link":
                    actionButton = new LinkActionButton(field.Property, context);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // Each action builds a new view model and window, reading "currentTableName" and
            // "tableSelectEnabled" from the constraint at click time, so later constraint changes
            // take effect.
            actionButton.ActionPerformed += (s, e) =>
                                                {
                                                    var currentTableName =
                                                        (string) field.FieldConstraint["currentTableName"];
                                                    var tableSelectEnabled =
                                                        (bool) field.FieldConstraint["tableSelectEnabled"];
                                                    var viewModel = new TableBrowserWindowViewModel(Studio.StudioContext,
                                                                                                    field,
                                                                                                    PropertyConstraintsStrings.TableBrowserHeader,
                                                                                                    currentTableName,
                                                                                                    tableSelectEnabled,
                                                                                                    true);
                                                    var view = new TableBrowserWindow {DataContext = viewModel};
                                                    // The dialog is shown only from the callback passed
                                                    // to GetTableNames, after the names for
                                                    // currentTableName have been requested.
                                                    viewModel.GetTableNames(currentTableName,
                                                                            () =>
                                                                                DialogUtil.ShowModalDialog(
                                                                                    Studio.MainContentPanel, view));
                                                    // Declared as null first so the lambda can refer to
                                                    // itself and unsubscribe after the first Loaded
                                                    // event. This gives the window focus exactly once.
                                                    System.Windows.RoutedEventHandler handler = null;
                                                    handler = (src, evt) =>
                                                                  {
                                                                      view.Focus();
                                                                      view.Loaded -= handler;
                                                                  };
                                                    view.Loaded += handler;
                                                };
            return actionButton;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // No column form exists: for a reference-type column this returns null.
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            // Returns null, meaning this factory offers no cell editor.
            return null;
        }
    }
    #endregion

    #region XamGridColumnProvider

    /// <summary>
    /// Adapts a delegate to TableColumnProvider for grid Column objects. CreateColumn throws
    /// NullReferenceException if ColumnProvider was never assigned.
    /// </summary>
    public class XamGridColumnProvider : TableColumnProvider<Column>
    {
        internal ColumnProvider<Column> ColumnProvider;

        public Column CreateColumn()
        {
            return ColumnProvider();
        }
    }
    #endregion

    #region DataGridColumnProvider

    /// <summary>
    /// Same adapter for WPF DataGrid columns, except that ColumnProvider is public here rather than
    /// internal. Calling CreateColumn also fails if the delegate is unset.
    /// </summary>
    public class DataGridColumnProvider : TableColumnProvider<System.Windows.Controls.DataGridColumn>
    {
        public ColumnProvider<System.Windows.Controls.DataGridColumn> ColumnProvider;

        #region Implementation of TableColumnProvider

        public System.Windows.Controls.DataGridColumn CreateColumn()
        {
            return ColumnProvider();
        }

        #endregion
    }
    #endregion
}
