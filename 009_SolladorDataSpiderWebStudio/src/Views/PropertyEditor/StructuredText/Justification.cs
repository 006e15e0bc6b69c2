/*
 * Offers exactly two alignment choices, right and left, because the constructor is private. Each
 * has a stored value, a localized display string and a one-letter shortcut. FromValue maps text
 * back to one of the two, falling back to Right.
 */
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class Justification
    {
        public static readonly Justification Right = new Justification("right",
            StructuredTextStrings.AlignmentRightComboBoxItem, "R");
        public static readonly Justification Left = new Justification("left",
            StructuredTextStrings.AlignmentLeftComboBoxItem, "L");

        private readonly string value;
        private readonly string displayString;
        private readonly string shortCut;

        private Justification(string value, string displayString, string shortCut)
        {
            this.value = value;
            this.displayString = displayString;
            this.shortCut = shortCut;
        }

        /// <summary>
        /// Yields Right then Left, the order in which the choices are listed.
        /// </summary>
        public static IEnumerable<Justification> Justifications
        {
            get
            {
                yield return Right;
                yield return Left;
            }
        }

        /// <summary>
        /// Matching Left is case-insensitive on value and shortcut but exact on display string;
        /// anything else, including null or empty, gives Right. E.g. "LEFT" lowers to "left" →
        /// Left; "l" uppers to "L" → Left; "center" → Right.
        /// </summary>
        public static Justification FromValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Right;

            if (Left.Value == value.ToLower()
                || Left.ShortCut == value.ToUpper()
                || Left.DisplayString == value)
                return Left;

            return Right;
        }

        public string Value
        {
            get { return value; }
        }

        public string DisplayString
        {
            get { return displayString; }
        }

        public string ShortCut
        {
            get { return shortCut; }
        }
    }
}
