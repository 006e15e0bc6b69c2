/*
 * Groups config element fields under a key and a label, and tells bound views when the group's
 * field list or visibility changes. The base class supplies an empty field list. One subclass
 * fetches its fields from a PropertyConfigurator by key on each access, and the other returns a
 * fixed array. Visible is computed on demand from each field's "visible" constraint value, and the
 * configurator-backed group re-announces it whenever the configurator raises ConstraintsUpdated.
 * Change notifications are posted through ThreadUtil.InvokeInMainThread.
 */
using Sollador.DataSpider.Framework.Util;
using System;
using System.ComponentModel;
namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public abstract class ConfigElementGroup : INotifyPropertyChanged
    {
        private readonly string key;
        private readonly string label;

        public ConfigElementGroup(string key, string label)
        {
            this.key = key;
            this.label = label;
        }

        #region === INotifyPropertyChnaged members ===

        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        #endregion

        public string Key
        {
            get
            {
                return key;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
        }

        public virtual ConfigElementField[] ConfigElementFields
        {
            get
            {
                return new ConfigElementField[0];
            }
        }

        public bool Visible
        {
            get
            {
                // True when at least one field's constraint has "visible" set, so a group with no
                // fields is invisible; the cast assumes every constraint holds a boolean under
                // "visible".
                return ConfigElementFields.Filter((@field) => (bool)@field.FieldConstraint["visible"]).Length > 0;
            }
        }

        public void NotifyPropertyChanged()
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ConfigElementFields"));
            });
        }

        public void NotifyVisiblePropertyChanged()
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Visible"));
            });
        }
    }

    public class ConfiguratorConfigElementGroup : ConfigElementGroup
    {
        private PropertyConfigurator configurator;

        public ConfiguratorConfigElementGroup(string key, string label, PropertyConfigurator configurator) : base(key, label)
        {
            this.configurator = configurator;
            // Constraint updates can change any field's "visible" value, so Visible is
            // re-announced on each update.
            this.configurator.ConstraintsUpdated += delegate
            {
                this.NotifyVisiblePropertyChanged();
            };
        }

        public PropertyConfigurator PropertyConfigurator
        {
            get
            {
                return configurator;
            }
            set
            {
                this.configurator = value;
                // The field list and Visible are both announced for the new configurator.
                this.NotifyPropertyChanged();
                this.NotifyVisiblePropertyChanged();
            }
        }

        public override ConfigElementField[] ConfigElementFields
        {
            get
            {
                // Fields are fetched from the configurator on every read rather than cached, so
                // callers always get the configurator's current set for this key.
                return configurator.GetConfigElementFields(Key);
            }
        }
    }

    public class SimpleConfigElementGroup : ConfigElementGroup
    {
        /// <summary>
        /// Fixed at construction, and the same array reference is returned on every read.
        /// </summary>
        private readonly ConfigElementField[] fields;

        public SimpleConfigElementGroup(string key, string label, ConfigElementField[] fields) : base(key, label)
        {
            this.fields = fields;
        }

        public override ConfigElementField[] ConfigElementFields
        {
            get
            {
                return fields;
            }
        }
    }
}
