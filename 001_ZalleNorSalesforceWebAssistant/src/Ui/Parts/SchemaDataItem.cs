/*
 * Represents one field row of an object's schema for grid binding. Each setter stores its value
 * and then raises PropertyChanged with its own property name, so bound cells refresh. The string
 * columns start empty rather than null. ReferenceToDotColumn is computed from the reference text
 * each time it is read.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalleNor.SalesforceWebAssistant.Ui.Parts
{
    public class SchemaDataItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty-string defaults mean a row that has not been filled in shows blank cells, and
        /// ReferenceToDotColumn can read Length before ReferenceToColumn is ever set.
        /// </summary>
        private string _labelColumn = string.Empty;
        private string _apiColumn = string.Empty;
        private string _dataTypeColumn = string.Empty;
        private string _digitNumberColumn = string.Empty;
        private bool _isExternalIdColumn;
        private bool _isCreateableColumn;
        private bool _isUpdateableColumn;
        private bool _isNillableColumn;
        private bool _isDefaultedOnCreateColumn;
        private string _referenceToColumn = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no one has subscribed; otherwise it notifies every handler with this
        /// row as the sender.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public string LabelColumn
        {
            get { return _labelColumn; }
            set
            {
                _labelColumn = value;
                // The name passed must match the property name exactly, or bindings to this
                // property will not refresh.
                OnPropertyChanged("LabelColumn");
            }
        }
        public string ApiColumn
        {
            get
            {
                return _apiColumn;
            }
            set
            {
                _apiColumn = value;
                OnPropertyChanged("ApiColumn");
            }
        }
        public string DataTypeColumn
        {
            get
            {
                return _dataTypeColumn;
            }
            set
            {
                _dataTypeColumn = value;
                OnPropertyChanged("DataTypeColumn");
            }
        }
        public string DigitNumberColumn
        {
            get
            {
                return _digitNumberColumn;
            }
            set
            {
                _digitNumberColumn = value;
                OnPropertyChanged("DigitNumberColumn");
            }
        }
        public bool IsExternalIdColumn
        {
            get
            {
                return _isExternalIdColumn;
            }
            set
            {
                _isExternalIdColumn = value;
                OnPropertyChanged("IsExternalIdColumn");
            }
        }
        public bool IsCreateableColumn
        {
            get
            {
                return _isCreateableColumn;
            }
            set
            {
                _isCreateableColumn = value;
                OnPropertyChanged("IsCreateableColumn");
            }
        }
        public bool IsUpdateableColumn
        {
            get
            {
                return _isUpdateableColumn;
            }
            set
            {
                _isUpdateableColumn = value;
                OnPropertyChanged("IsUpdateableColumn");
            }
        }
        public bool IsNillableColumn
        {
            get
            {
                return _isNillableColumn;
            }
            set
            {
                _isNillableColumn = value;
                OnPropertyChanged("IsNillableColumn");
            }
        }
        public bool IsDefaultedOnCreateColumn
        {
            get
            {
                return _isDefaultedOnCreateColumn;
            }
            set
            {
                _isDefaultedOnCreateColumn = value;
                OnPropertyChanged("IsDefaultedOnCreateColumn");
            }
        }
        public string ReferenceToColumn
        {
            get
            {
                return _referenceToColumn;
            }
            set
            {
                _referenceToColumn = value;
                OnPropertyChanged("ReferenceToColumn");
            }
        }
        /// <summary>
        /// Shortens long reference text for display. Text longer than 10 characters keeps its first
        /// 11 characters followed by "...", so the 12-character "Opportunity1" becomes
        /// "Opportunity...". Text of 10 characters or fewer is returned unchanged. Nothing raises a
        /// change notification for this property.
        /// </summary>
        public string ReferenceToDotColumn
        {
            get
            {
                if(10 < this._referenceToColumn.Length){
                    return this._referenceToColumn.Remove(11) + "...";
                } else {
                    return this._referenceToColumn;
                }
            }
        }
    }
}
