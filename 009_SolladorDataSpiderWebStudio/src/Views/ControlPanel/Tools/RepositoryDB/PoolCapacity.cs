/*
 * Holds the connection pool's initial and maximum capacity as bindable, validated properties. Each
 * setter first validates the value by property name through ValidationUtil, then checks it against
 * the other capacity, and throws ValidationException before anything is stored. A rejected value
 * therefore leaves the old one in place and raises no PropertyChanged. Together, the two checks
 * keep Initial at or below Max once a Max has been accepted.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class PoolCapacity : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 0; the Range on Initial admits 0 and up.
        /// </summary>
        private int initialCapacity;
        /// <summary>
        /// 0 means no maximum has been accepted yet, since Max's Range only admits 1 and up.
        /// Initial's cross check is skipped while it is 0.
        /// </summary>
        private int maxCapacity;
        
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "InitialCapacityRequiredErrorMessage")]
        [Range(0, int.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "NotIntErrorMessage")]
        public int Initial
        {
            get
            {
                return initialCapacity;
            }
            set
            {
                // Validation by property name comes first, so its failure is reported ahead of the
                // cross check against Max.
                ValidationUtil.ValidateProperty(this, value, "Initial");

                // Once a maximum has been set, the initial size may not exceed it.
                if (maxCapacity > 0 && value > maxCapacity)
                {
                    // Example: with Max 20, Initial 25 throws here while Initial 20 is accepted,
                    // since only a value strictly above Max fails.
                    throw new ValidationException(RepositoryDBStrings.InvalidMaxCapacityErrorMessage);
                }

                initialCapacity = value;
                NotifyPropertyChanged("Initial");
            }
        }

        [Required(ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "MaxCapacityRequiredErrorMessage")]
        [Range(1, int.MaxValue, ErrorMessageResourceType = typeof(RepositoryDBStrings), ErrorMessageResourceName = "InvalidMaxCapacityRangeErrorMessage")]
        public int Max
        {
            get
            {
                return maxCapacity;
            }
            set
            {
                // Runs before the cross check, so a Max of 0 fails here with the range message
                // rather than being compared with Initial.
                ValidationUtil.ValidateProperty(this, value, "Max");

                // The maximum may not be below the current initial size: with Initial 10, Max 5
                // throws and Max 10 is accepted. Initial is checked against Max once Max is set.
                if (initialCapacity > value)
                {
                    throw new ValidationException(RepositoryDBStrings.InvalidMaxCapacityErrorMessage);
                }

                maxCapacity = value;
                NotifyPropertyChanged("Max");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
