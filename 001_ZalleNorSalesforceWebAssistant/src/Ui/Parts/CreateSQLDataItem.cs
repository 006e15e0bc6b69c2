/*
 * A SchemaDataItem row with three bindable condition columns: operator, value and And/Or. Each
 * setter stores the value and then raises OnPropertyChanged with the property's name, so bound
 * views refresh.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ZalleNor.SalesforceWebAssistant.Common.Resources;
using ZalleNor.SalesforceWebAssistant.Common;

namespace ZalleNor.SalesforceWebAssistant.Ui.Parts
{
    public class CreateSQLDataItem : SchemaDataItem
    {

        private string _operatorColumnValue;

        /// <summary>
        /// ValueColumn starts as an empty string, while the other two columns start as null.
        /// </summary>
        protected string valueColumn = string.Empty;

        private string _andOrColumnValue;

        public string OperatorColumnValue
        {
            get { return _operatorColumnValue; }
            // The change notice is raised even when the new value equals the old one.
            set
            {
                _operatorColumnValue = value;
                OnPropertyChanged("OperatorColumnValue");
            }
        }

        public string ValueColumn
        {
            get { return valueColumn; }
            set
            {
                valueColumn = value;
                OnPropertyChanged("ValueColumn");
            }
        }

        public string AndOrColumnValue
        {
            get { return _andOrColumnValue; }
            set
            {
                _andOrColumnValue = value;
                OnPropertyChanged("AndOrColumnValue");
            }
        }


    }
}
