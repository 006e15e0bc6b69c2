/*
 * Backs the FillinMulti view. It shows the property's value as the display string of the matching
 * item, and turns typed text back into a value. Writes are debounced: each Text assignment stores
 * the text and restarts a half-second DispatcherTimer. When the timer fires, OnTick maps a
 * matching display string to its item value, or keeps the raw text, stores the result in the
 * property and raises Text. Changes made to the property elsewhere travel the same delayed path.
 * Errors are exposed through INotifyDataErrorInfo, reported under Text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class FillinMultiViewModel : 
        INotifyPropertyChanged, INotifyDataErrorInfo
    {

        public FillinMultiViewModel(SimpleProperty property)
        {
            this.property = property;
            // The new value goes through the Text setter, so an outside change is written back to
            // the property and announced only after the timer fires.
            this.property.PropertyValueChanged += delegate(object s, Sollador.DataSpider.WebStudio.Models.Properties.PropertyChangedEventArgs e)
            {

                this.Text = ((SimpleProperty)e.NewValue).Value;
            };

            this.timer.Tick += this.OnTick;
        }


        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                this.NotifyPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// The event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate
        {
        };

        public string Text
        {
            get
            {
                // For example, with an item of Value "1" and DisplayString "One", a property value
                // of "1" shows as "One"; a value that matches no item, or an empty or null list,
                // shows the value as it is.
                if (this.items != null && this.items.Length > 0)
                {
                    foreach (Item item in items)
                    {
                        if (item.Value.Equals(this.property.Value))
                        {
                            return item.DisplayString;
                        }
                    }
                }
                return this.property.Value;
            }
            set
            {
                // Stop followed by Start restarts the countdown, so several keystrokes within half
                // a second lead to one write.
                timer.Stop();
                timer.Start();
                this.value = value;
            }
        }

        public Item[] Items
        {
            get
            {
                return this.items;
            }
            set
            {
                // When the new list equals the current one element by element in Value,
                // DisplayString and Enabled, the field is kept and no Items notification is
                // raised.
                if (this.AreItemsSame(value))
                {
                    return;
                }

                this.items = value;
                this.NotifyPropertyChanged("Items");
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs("Text"));
            }
        }

        /// <summary>
        /// propertyName is ignored, so the single message is returned for any name while an error
        /// is set.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (this.HasErrors)
            {
                yield return this.ErrorMessage;
            }
        }

        public bool HasErrors
        {
            get
            {
                return this.errorMessage != null;
            }
        }

        private bool AreItemsSame(Item[] array)
        {
            return ArrayUtil.Equals(this.items, array, (item1, item2) =>
            {
                return item1.Value == item2.Value && item1.DisplayString == item2.DisplayString && item1.Enabled == item2.Enabled;
            });
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        void OnTick(object sender, EventArgs args) {
            // Stopping here makes the timer fire once per restart instead of repeating.
            timer.Stop();
            if (this.value == null) {
                return;
            }
            
            if (this.items != null && this.items.Length > 0) {
                foreach (Item item in items) {
                    // The first item whose DisplayString equals the pending text supplies the
                    // stored value; if none matches, the text itself is stored.
                    if (item.DisplayString.Equals(this.value)) {
                        this.property.Value = item.Value;
                        this.NotifyPropertyChanged("Text");
                        return;
                    }
                }
            }
            this.property.Value = this.value;
            this.NotifyPropertyChanged("Text");
        }

        private readonly System.Windows.Threading.DispatcherTimer timer
            = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(5000000L) };


        private readonly SimpleProperty property;

        private Item[] items;
        private string errorMessage;
        private bool isEnabled = true;
        /// <summary>
        /// Holds the last text assigned through Text until OnTick stores it; it is not cleared
        /// afterwards.
        /// </summary>
        private string value;
    }
}
