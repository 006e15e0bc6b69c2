/*
 * Bindable state for a wizard's navigation buttons: four enabled flags and two visibilities. Each
 * setter stores its value and raises PropertyChanged with the property's name, so bound buttons
 * refresh. All four enabled flags start true. Both visibilities start at default(Visibility),
 * which is Visible.
 */
using System.ComponentModel;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard
{
    public class ButtonModel : INotifyPropertyChanged
    {
        private bool isBackEnabled = true;
        private bool isNextEnabled = true;
        private bool isFinishEnabled = true;
        private bool isCancelEnabled = true;
        private Visibility backButtonVisibility;
        private Visibility nextButtonVisibility;
        /// <summary>
        /// Starts with an empty delegate, so notifying works with no subscribers.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged = delegate { };

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        public bool IsBackEnabled
        {
            get { return isBackEnabled; }
            set
            {
                isBackEnabled = value;
                NotifyPropertyChanged("IsBackEnabled");
            }
        }

        public bool IsNextEnabled
        {
            get { return isNextEnabled; }
            set
            {
                isNextEnabled = value;
                NotifyPropertyChanged("IsNextEnabled");
            }
        }

        public bool IsFinishEnabled
        {
            get { return isFinishEnabled; }
            set
            {
                isFinishEnabled = value;
                NotifyPropertyChanged("IsFinishEnabled");
            }
        }

        public bool IsCancelEnabled
        {
            get { return isCancelEnabled; }
            set
            {
                isCancelEnabled = value;
                NotifyPropertyChanged("IsCancelEnabled");
            }
        }

        public Visibility BackButtonVisibility
        {
            get { return backButtonVisibility; }
            set
            {
                backButtonVisibility = value;
                NotifyPropertyChanged("BackButtonVisibility");
            }
        }

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                NotifyPropertyChanged("NextButtonVisibility");
            }
        }

        /// <summary>
        /// Raised on every set, even when the new value equals the old one. The name strings must
        /// match the property names exactly, or bindings will not update.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
