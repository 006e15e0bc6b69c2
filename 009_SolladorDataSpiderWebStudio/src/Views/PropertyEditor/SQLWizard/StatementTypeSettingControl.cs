/*
 * Raises StatementTypeChanged each time the statement-type selector's selection changes. The event
 * passes the type read from the view model in DataContext so a parent can reconfigure other
 * controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    public partial class StatementTypeSettingControl : UserControl
    {
        public StatementTypeSettingControl()
        {
            InitializeComponent();            
        }

        public StatementTypeSettingControlViewModel ViewModel
        {
            get
            {
                return (StatementTypeSettingControlViewModel)DataContext;
            }
        }
                
        /// <summary>
        /// Reports the view model's CurrentSqlStatementType rather than the event's added items, so
        /// it sends whatever the view model holds when the selection event fires.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.StatementTypeChanged != null)
            {
                this.StatementTypeChanged(
                    this, 
                    new StatementTypeChangedEventArgs() { StmtType = ViewModel.CurrentSqlStatementType }); 
            }
        }

        /// <summary>
        /// The empty initial handler makes raising the event with no subscribers a no-op.
        /// </summary>
        public event StatementTypeChangedEventHandler StatementTypeChanged = delegate { };

        public delegate void StatementTypeChangedEventHandler(object sender, StatementTypeChangedEventArgs e);

        public class StatementTypeChangedEventArgs : EventArgs
        {
            public StatementType StmtType;
        }
    }
}
