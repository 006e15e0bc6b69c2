/*
 * View model for a property configuration backed by a PropertyConfigurator. At construction it
 * creates one group per configurator group key. It then follows configurator events: it locks
 * while a response is awaited and unlocks when constraints are reset or updated. A reset adds
 * groups for new keys and points existing groups at the configurator again. Name changes pass
 * through an overridable validation hook that drives the error state. With a null configurator
 * there are no groups, no properties and no constraint updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.Util;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public class ConfiguratorPropertyConfigViewModel : IPropertyConfigViewModel, INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {
        private string name;
        private bool locked;
        private readonly ObservableCollection<ConfigElementGroup> groups = new ObservableCollection<ConfigElementGroup>();
        private readonly string displayName;
        private readonly string description;
        private readonly string header;
        private readonly PropertyConfigurator configurator;
        #region InotifyPropertyChanged Members

        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        #endregion
        #region INotifyDataErrorInfo Members

        private readonly Dictionary<string, string[]> errorMessages = new Dictionary<string, string[]>();

        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, e) => { };

        private bool hasError;

        #endregion

        public ConfiguratorPropertyConfigViewModel(string name, string header, string displayName, string description,
            PropertyConfigurator configurator)
        {
            this.name = name;
            this.configurator = configurator;
            this.header = header;
            this.displayName = displayName;
            this.description = description;
            if (configurator != null)
            {
                // The editor stays locked until the configurator reports that it has been created.
                IsLocked = !configurator.IsCreated;

                foreach (string key in configurator.GetGroupKeys())
                {
                    var group = new ConfiguratorConfigElementGroup(key, configurator.GetLabel(key), configurator);
                    groups.Add(group);
                }

                configurator.ResponseWaitingStarted += OnResponseWaitingStarted;
                configurator.ConstraintsReset += OnConstraintsReset;
                configurator.ConstraintsUpdated += OnConstraintsUpdated;
            }
        }

        #region IPropertyConfigViewModel Members

        public virtual string Name
        {
            get { return name; }
            set
            {
                // If ValidateName throws, the old name is kept, hasError becomes true and the
                // exception goes up to the caller. ErrorsChanged fires in both cases so a binding
                // re-reads the error state.
                try
                {
                    ValidateName(value);

                    name = value;
                    NotifyPropertyChanged("Name");

                    hasError = false;
                }
                catch
                {
                    hasError = true;
                    throw;
                }
                finally
                {
                    ErrorsChanged(this, new DataErrorsChangedEventArgs("Name"));
                }
            }
        }

        public virtual string Header
        {
            get { return header; }
        }

        public virtual string DisplayName
        {
            get { return displayName; }
        }

        public virtual string Description
        {
            get { return description; }
        }

        public virtual string ModuleName
        {
            // Always null in this class.
            get { return null; }
        }

        public virtual ObservableCollection<ConfigElementGroup> Groups
        {
            get { return groups; }
        }

        public EditorContext EditorContext { get; set; }
        #endregion

        #region Members
        public bool IsLocked
        {
            get { return locked; }
            set
            {
                locked = value;
                NotifyPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// Here Apply only runs the callback. Subclasses can override it to do work first.
        /// </summary>
        public virtual void Apply(Action callback = null)
        {
            if (callback != null)
            {
                callback();
            }
        }

        #endregion

        public void Dispose()
        {
            if (configurator != null)
            {
                // Hands the configurator back when this view model is disposed.
                configurator.Release(null);
            }

            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only starts the asynchronous constraint creation. The results come back through
        /// ConstraintsReset or ConstraintsUpdated, which unlock the editor.
        /// </summary>
        public void UpdateConstraints()
        {
            if (configurator == null)
            {
                return;
            }

            configurator.CreateConstraintsAsync(null);
        }

        protected virtual void ValidateName(string newName)
        {

        }

        private void OnResponseWaitingStarted(object sender, EventArgs e)
        {
            IsLocked = true;
        }

        /// <summary>
        /// Groups are matched by key. New keys are appended at the end, existing
        /// configurator-backed groups are re-pointed, and groups whose keys are gone stay in the
        /// list.
        /// </summary>
        private void OnConstraintsReset(object sender, ConstraintResetEventArgs e)
        {
            if (configurator == null)
            {
                return;
            }

            foreach (string key in configurator.GetGroupKeys())
            {
                ConfigElementGroup group = GetGroup(key);
                if (group == null)
                {
                    groups.Add(new ConfiguratorConfigElementGroup(key, configurator.GetLabel(key), configurator));
                }
                else if(group is ConfiguratorConfigElementGroup)
                {
                    ((ConfiguratorConfigElementGroup)group).PropertyConfigurator = configurator;
                }
            }

            // Raised directly rather than through NotifyPropertyChanged, so it fires at once on
            // the calling thread.
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Groups"));

            IsLocked = false;
        }

        private void OnConstraintsUpdated(object sender, ConstraintUpdatedEventArgs e)
        {
            IsLocked = false;
        }

        /// <summary>
        /// Linear search that returns the first group with the key, or null.
        /// </summary>
        private ConfigElementGroup GetGroup(string key)
        {
            foreach (var group in groups)
            {
                if (group.Key == key)
                {
                    return group;
                }
            }

            return null;
        }

        public Property[] GetProperties()
        {
            if (configurator == null)
            {
                return new Property[0];
            }

            return configurator.GetProperties();
        }

        /// <summary>
        /// Queues the event on the UI dispatcher, so listeners see it after the setter has returned
        /// and on the UI thread.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            });
        }

        #region INotifyDataErrorInfo Members

        public IEnumerable GetErrors(string propertyName)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null property name.
            if (errorMessages.ContainsKey(propertyName))
            {
                return errorMessages[propertyName];
            }

            return new string[] { };
        }

        public bool HasErrors
        {
            get { return hasError; }
            // Only stores the flag and does not raise ErrorsChanged.
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                }
            }
        }

        #endregion
    }
}
