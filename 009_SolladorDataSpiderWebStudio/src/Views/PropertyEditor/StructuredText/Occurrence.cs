/*
 * Describes a repeat-count choice as a key plus a localized display string, with Unlimited as the
 * one predefined entry. IsUnlimited accepts either form, so a stored key and a selected combo box
 * label both count as unlimited.
 */
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class Occurrence
    {
        public static readonly Occurrence Unlimited
            = new Occurrence("key.unlimited", StructuredTextStrings.UnlimitedComboBoxItem);

        readonly string displayString;
        readonly string key;

        public Occurrence(string key, string displayString)
        {
            this.key = key;
            this.displayString = displayString;
        }

        public string DisplayString
        {
            get { return displayString; }
        }

        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Checks the key first and only then the display string, so both representations of
        /// Unlimited give true; any other value gives false.
        /// </summary>
        public static bool IsUnlimited(string value)
        {
            if (Unlimited.Key == value)
            {
                return true;
            }
            return IsUnlimitedDisplayString(value);
        }

        public static bool IsUnlimitedDisplayString(string displayString)
        {
            return Unlimited.DisplayString == displayString;
        }
    }
}
