/*
 * Holds a logger name being entered in a form and validates it before it is stored. The
 * constructor copies the existing names, and Setup should run before the name is used. In create
 * mode, Setup asks NamingManager for a starting name based on the existing names. In edit mode,
 * Setup removes the current name from the list, so keeping it unchanged is not a duplicate. Every
 * assignment to Name, including the one Setup makes, runs the attribute validation and then the
 * duplicate check before storing the value and raising PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Logger;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
    public class LoggerName: INotifyPropertyChanged
    {
        private readonly List<string> nameList;
        private readonly bool isCreateMode;
        private readonly bool isEditable;

        private string name;

        /// <summary>
        /// An empty delegate is subscribed so the event can be raised without a null check when
        /// nothing listens.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public LoggerName(string[] names, bool isCreateMode, bool isEditable)
        {
            // This is a copy, so Setup's Remove changes only this list and not the caller's array.
            this.nameList = new List<string>(names);
            this.isCreateMode = isCreateMode;
            this.isEditable = isEditable;
        }

        public void Setup(string initialName)
        {
            if (isCreateMode)
            {
                NamingManager manager = new NamingManager(nameList.ToArray());
                // The generated name still goes through the Name setter, so it is validated and
                // checked against nameList like a typed name.
                this.Name = manager.NewName(initialName);
            }
            else
            {
                // Example: with names {"a","b"} and initialName "a", the list becomes {"b"}.
                // Setting "a" is then accepted and setting "b" throws. List.Remove drops only the
                // first match.
                this.nameList.Remove(initialName);
                this.Name = initialName;
            }
        }

        public bool IsEditable
        {
            get { return this.isEditable; }
        }

        [Required(ErrorMessageResourceType = typeof(LoggerStrings), ErrorMessageResourceName = "NameRequiredErrorMessage")]
        [CustomValidation(typeof(FileNameValidator), "ValidateFileName")]
        public string Name
        {
            get 
            {
                return this.name; 
            }
            set 
            {
                ValidationUtil.ValidateProperty(this, value, "Name");
                // If the duplicate check throws, name keeps its old value and no change is raised.
                CheckDuplication(value);
                this.name = value;
                NotifyPropertyChanged("Name");
            }
        }
        
        private void CheckDuplication(string value)
        {
            // List.Contains uses the default string equality, which is case-sensitive, so "Log"
            // and "log" count as different names.
            if (this.nameList.Contains(value))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(LoggerStrings.DuplicateNameErrorMessage);
            }
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
    }
}
