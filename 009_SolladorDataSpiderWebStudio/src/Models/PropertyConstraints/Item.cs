/*
 * Holds one choice for a constrained property: the text shown to the user, the stored value, and
 * an enabled flag kept as a string. ToString returns the shown text, so a list control that
 * renders items through ToString displays it.
 */
namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public class Item
    {
        public string DisplayString
        {
            get
            {
                return displayString;
            }
            set
            {
                displayString = value;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public string Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

		public override string ToString()
        {
            return displayString;
        }
        
        private string displayString;
        private string value;
        /// <summary>
        /// Kept as text, not bool, and starts as bool.TrueString until another string is assigned.
        /// </summary>
        private string enabled = bool.TrueString;
    }
}
