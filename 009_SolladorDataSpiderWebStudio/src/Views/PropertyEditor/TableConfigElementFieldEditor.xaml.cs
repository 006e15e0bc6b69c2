/*
 * A user control that hosts a grid named Table beside a panel of up, down, add and delete buttons,
 * and turns their WPF clicks into plain EventHandler events that the control's owner subscribes
 * to. Callers build the grid by calling Clear and then AddColumn once per column. They can hide
 * the whole button panel or single buttons through the visibility properties. The four button
 * events report this control as sender, while the two bulk-selection checkbox events pass on the
 * checkbox that raised them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor {
    public partial class TableConfigElementFieldEditor : UserControl {
        /// <summary>
        /// Each event starts with an empty handler, so the click handlers below can raise it
        /// without a null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler UpButtonClicked   = (sender, e) => { };
        public event EventHandler DownButtonClicked = (sender, e) => { };
        public event EventHandler AddButtonClicked  = (sender, e) => { };
        public event EventHandler DeleteButtonClicked = (sender, e) => { };
        /// <summary>
        /// Unlike the button events, these two are raised with the checkbox that fired the WPF
        /// event as sender, not this control, so handlers can read that checkbox's state directly.
        /// </summary>
        public event EventHandler BulkSelectionCheckBoxLoaded = (sender, e) => { };
        public event EventHandler BulkSelectionCheckBoxClicked = (sender, e) => { };

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TableConfigElementFieldEditor() {
            InitializeComponent();
        }

        #endregion

        #region Public Methods...

        /// <summary>
        /// Add Column
        /// </summary>
        /// <param name="column">DataGridColumn</param>
        public void AddColumn( DataGridColumn column ) {
            // Columns are appended in call order, so the order of AddColumn calls sets the
            // left-to-right order of the grid's columns.
            Table.Columns.Add( column );
        }

        /// <summary>
        /// Gets or sets visibility of edit button panel. 
        /// </summary>
        public Visibility EditButtonPanelVisibility {
            get { return EditButtonPanel.Visibility; }
            set { EditButtonPanel.Visibility = value; }
        }
       
        /// <summary>
        /// Gets or sets visibility of up button. 
        /// </summary>
        public Visibility UpButtonVisibility {
            get { return buttonUp.Visibility; }
            set { buttonUp.Visibility = value; }
        }

        /// <summary>
        /// Gets or sets visibility of down button. 
        /// </summary>
        public Visibility DownButtonVisibility {
            get { return buttonDown.Visibility; }
            set { buttonDown.Visibility = value; }
        }

        /// <summary>
        /// Gets or sets visibility of add button. 
        /// </summary>
        public Visibility AddButtonVisibility {
            get { return buttonAdd.Visibility; }
            set { buttonAdd.Visibility = value; }
        }

        /// <summary>
        /// Gets or sets visibility of delete button. 
        /// </summary>
        public Visibility DeleteButtonVisibility {
            get { return buttonDelete.Visibility; }
            set { buttonDelete.Visibility = value; }
        }

        /// <summary>
        /// Clear Column
        /// </summary>
        public void Clear() {
            // Removes only the columns; call this before adding a new set so that columns from an
            // earlier setup don't stay in the grid.
            Table.Columns.Clear();
        }

        #endregion

        #region Event Handler...

        private void buttonUp_Click(object sender, RoutedEventArgs e) {
            UpButtonClicked(this, EventArgs.Empty);
        }

        private void buttonDown_Click(object sender, RoutedEventArgs e) {
            DownButtonClicked(this, EventArgs.Empty);
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e) {
            AddButtonClicked(this, EventArgs.Empty);
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e) {
            DeleteButtonClicked(this, EventArgs.Empty);
        }

        private void BulkSelectionCheckBox_Loaded(object sender, RoutedEventArgs e) {
            BulkSelectionCheckBoxLoaded(sender, EventArgs.Empty);
        }

        private void BulkSelectionCheckBox_Click(object sender, RoutedEventArgs e) {
            BulkSelectionCheckBoxClicked(sender, EventArgs.Empty);
        }
        #endregion
    }
}
