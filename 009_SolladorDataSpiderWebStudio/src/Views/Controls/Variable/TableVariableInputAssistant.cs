/*
 * Shows a variable-insertion popup beside the text cell being edited in a DataGrid and sends the
 * chosen expression to that cell's editor. AttachTo subscribes to the grid's edit, selection and
 * unload events. BeginningEdit opens the popup, and PreparingCellForEdit captures the editor
 * TextBox. CellEditEnding keeps the cell editing while the popup is open, unless editCommitted
 * shows the user finished with Enter or by moving focus outside the assistant. The popup switches
 * between the assistant button and the full panel in the base-class hooks.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Infragistics.Controls.Menus;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.Framework.Util;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    /// <summary>
    /// Table类型表达式编辑提示工具。
    /// </summary>
    public class TableVariableInputAssistant : VariableInputAssistantBase {

        /// <summary>
        /// These fields refer to the grid and editor of the edit in progress; the hooks below
        /// assume a text cell has already been prepared for edit.
        /// </summary>
        private DataGrid popupDataGrid;
        private TextBox editorTextBox;
        /// <summary>
        /// True once the user has deliberately finished editing; cleared each time a text cell is
        /// prepared for edit.
        /// </summary>
        private bool editCommitted;

        /// <summary>
        /// 初始化TableVariableInputAssistant的实例。
        /// </summary>
        public TableVariableInputAssistant()
            : base() {
        }

        ///<summary>
        ///将变量输入提示搭当当前控件。
        ///</summary>
        ///<param name="control"></param>
        public override void AttachTo(Control control) {
            Assert.NotNull(control, "Control");
            Assert.IsTrue(control is DataGrid, "(control is DataGrid)");

            DataGrid dataGrid = (DataGrid)control;
            // Removing each handler before adding it keeps repeated AttachTo calls on the same
            // grid from subscribing twice.
            dataGrid.BeginningEdit -= OnDataGridBeginningEdit;
            dataGrid.BeginningEdit += OnDataGridBeginningEdit;

            dataGrid.SelectionChanged -= OnDataGridSelectionChanged;
            dataGrid.SelectionChanged += OnDataGridSelectionChanged;

            dataGrid.CellEditEnding -= OnDataGridCellEditEnding;
            dataGrid.CellEditEnding += OnDataGridCellEditEnding;

            dataGrid.CellEditEnded -= OnDataGridCellEditEnded;
            dataGrid.CellEditEnded += OnDataGridCellEditEnded;

            dataGrid.PreparingCellForEdit -= OnDataGridPreparingCellForEdit;
            dataGrid.PreparingCellForEdit += OnDataGridPreparingCellForEdit;

            dataGrid.Unloaded -= OnDataGridUnloaded;
            dataGrid.Unloaded += OnDataGridUnloaded;
        }

        private void OnDataGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e) {
            if (IsTextColumn(e.Column)) {
                popupDataGrid = (DataGrid)sender;
                ScrollHelper.AddHandler(popupDataGrid);
                FrameworkElement element = e.Column.GetCellContent(e.Row);
                GeneralTransform trans = element.TransformToVisual(ApplicationContext.Application.RootVisual);
                // Anchors the popup near the cell's top-right corner, 8 px in from the column's
                // right edge and 2 px above, converted to root-visual coordinates; a 120-wide
                // column gives the local point (112, -2).
                Point point = trans.Transform(new Point(e.Column.ActualWidth - 8, -2));
                Popup.HorizontalOffset = point.X;
                Popup.VerticalOffset = point.Y;
                Popup.IsOpen = true;
            }
        }

        /// <summary>
        /// A selection change commits any pending edit and hides the popup.
        /// </summary>
        private void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e) {
            ((DataGrid)sender).CommitEdit();
            Popup.IsOpen = false;
        }

        private void OnDataGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            if (IsTextColumn(e.Column)) {
                if (editCommitted) {
                    return;
                }

                if (Popup.IsOpen) {
                    // While the popup is open and no deliberate commit has happened, ending the
                    // edit is cancelled, so the cell stays in edit mode for the assistant to
                    // insert into.
                    e.Cancel = true;
                }
            }
        }

        private void OnDataGridCellEditEnded(object sender, DataGridCellEditEndedEventArgs e) {
            if (IsTextColumn(e.Column)) {
                Popup.IsOpen = false;
            }
        }

        private void OnDataGridPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e) {
            if (IsTextColumn(e.Column)) {
                editCommitted = false;
                // Assumes a text column's editing element is a TextBox.
                editorTextBox = (TextBox)e.EditingElement;

                editorTextBox.KeyDown -= OnEditorTextBoxKeyDown;
                editorTextBox.KeyDown += OnEditorTextBoxKeyDown;

                editorTextBox.LostFocus -= OnEditorTextBoxLostFocus;
                editorTextBox.LostFocus += OnEditorTextBoxLostFocus;
            }
        }

        private void OnEditorTextBoxKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                editCommitted = true;
                popupDataGrid.CommitEdit();
            }
        }

        /// <summary>
        /// Focus moving into the assistant button or panel leaves the edit open; focus going
        /// anywhere else commits it.
        /// </summary>
        private void OnEditorTextBoxLostFocus(object sender, RoutedEventArgs e) {
            if (!HasAssistantElementGotFocus()) {
                editCommitted = true;
                popupDataGrid.CommitEdit();
            }
        }

        private void OnDataGridUnloaded(object sender, RoutedEventArgs e) {
            Popup.IsOpen = false;
        }

        /// <summary>
        /// Swaps the button for the freshly reset panel and returns focus to the editor.
        /// </summary>
        protected override void HandleAssistantButtonClick(object sender, EventArgs e) {
            AssistantPanel.Reset();
            Popup.Child = AssistantPanel;
            editorTextBox.Focus();
        }

        /// <summary>
        /// Restores the button, then passes the editor and the chosen expression on to
        /// VariableSelected subscribers.
        /// </summary>
        protected override void HandleVariableSelected(object sender, VariableSelectedEventArgs e) {
            Popup.Child = AssistantButton;
            editorTextBox.Focus();
            NotifyVariableSelected(editorTextBox, e.Expression);
        }

        protected override void HandleAssistantPanelClosed(object sender, EventArgs e) {
            Popup.Child = AssistantButton;
            editorTextBox.Focus();
        }

        protected override void HandleExpanderChanged(object sender, VariableExpanderEventArgs e) {
            editorTextBox.Focus();
        }

        /// <summary>
        /// True when the focused element sits inside an AssistantButton or an AssistantPanel.
        /// </summary>
        private bool HasAssistantElementGotFocus() {
            DependencyObject obj = (DependencyObject)Keyboard.FocusedElement;
            if (ControlUtil.FindParent<AssistantButton>(obj) != null || ControlUtil.FindParent<AssistantPanel>(obj) != null) {
                return true;
            }
            return false;
        }

        private static bool IsTextColumn(DataGridColumn column) {
            Assert.NotNull(column, "DataGridColumn");
            // Exact type match, so subclasses of DataGridTextColumn are not treated as text
            // columns.
            return column.GetType().Equals(typeof(DataGridTextColumn));
        }
    }
}
