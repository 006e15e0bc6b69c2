/*
 * Holds the logger type chosen in the wizard and the description text shown with it. Description
 * starts as a generic prompt, and each new Type replaces it with that type's own description. The
 * Type setter stores the value, announces Type, updates Description, and then raises
 * SelectionChanged with the old and new values. Listeners therefore see both properties already
 * updated.
 */
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Logger;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
    public class TypeSelection: INotifyPropertyChanged
    {
        private LoggerType type;
        private string description;

        /// <summary>
        /// Both events start with empty delegates, so they can be raised without null checks.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event ValueChangedEventHandler<LoggerType> SelectionChanged = delegate { };

        public TypeSelection()
        {
            this.Description = LoggerStrings.SelectTypeDescription;
        }

        public LoggerType Type
        {
            get { return this.type; }
            set 
            {
                LoggerType oldValue = this.type;
                this.type = value;
                NotifyPorpertyChanged("Type");

                // Type must not be null: this line would throw after the null had already been
                // stored and announced, and before SelectionChanged is raised.
                Description = this.type.Description;
                // On the first selection, oldValue is null.
                SelectionChanged(this, new ValueChangedEventArgs<LoggerType>(oldValue, this.type));
            }
        }

        public string Description
        {
            get { return this.description; }
            set 
            {
                this.description = value;
                NotifyPorpertyChanged("Description");
            }
        }

        private void NotifyPorpertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
