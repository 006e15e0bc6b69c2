/*
 * Holds the pool's object lifetime and check interval as bindable, validated long values. Each
 * setter validates by property name through ValidationUtil before storing, so a failing value
 * throws, leaves the old one, and raises no PropertyChanged. Unlike PoolCapacity, the two values
 * are not checked against each other.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class PoolLifetime : INotifyPropertyChanged
    {
        private long lifetime;
        private long interval;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Lifetime admits 0 and up, while the interval's Range below starts at 1.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "ConnectionLifetimeRequiredErrorMessage")]
        [Range(0, long.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "NotLongErrorMessage")]
        public long ObjectLifetime
        {
            get
            {
                return lifetime;
            }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "ObjectLifetime");
                lifetime = value;
                NotifyPropertyChanged("ObjectLifetime");
            }
        }

        /// <summary>
        /// An interval of 0 fails here with the range message, and any value from 1 up to
        /// long.MaxValue passes.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "CheckIntervalRequiredErrorMessage")]
        [Range(1, long.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "InvalidCheckIntervalRangeErrorMessage")]
        public long GcInterval
        {
            get
            {
                return interval;
            }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "GcInterval");
                interval = value;
                NotifyPropertyChanged("GcInterval");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
