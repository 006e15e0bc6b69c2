/*
 * Defines the closed set of four padding characters, each carrying an internal value, a localized
 * display string and two fixed compatibility labels, one Japanese and one English. Paddings yields
 * them in a fixed order, and IndexOf positions as well as the list lookup in
 * FixedLengthFieldSummary depend on that order. ToDisplayString accepts the internal value or
 * either compatibility label, while ToValue and IndexOf accept only display strings. Unmatched
 * input passes through unchanged from the two converters and gives -1 from IndexOf, so free-form
 * padding text is kept as is.
 */
using System.Collections.Generic;

using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class Padding
    {
        public static readonly Padding Space
            = new Padding("SINGLE_BYTE_SPACE",
                          StructuredTextStrings.PaddingSingleByteSpaceComboBoxItem,
                          "半角スペース",
                          "Space");

        public static readonly Padding Zero
            = new Padding("SINGLE_BYTE_ZERO",
                          StructuredTextStrings.PaddingSingleByteZeroComboBoxItem, 
                          "半角ゼロ",
                          "Zero");

        public static readonly Padding DoubleByteSpace
            = new Padding("DOUBLE_BYTE_SPACE",
                          StructuredTextStrings.PaddingDoubleByteSpaceComboBoxItem,
                          "全角スペース",
                          "Double-byte Space");

        public static readonly Padding DoubleByteZero
            = new Padding("DOUBLE_BYTE_ZERO", 
                          StructuredTextStrings.PaddingDoubleByteZeroComboBoxItem,
                          "全角ゼロ",
                          "Double-byte Zero");

        readonly string value;
        readonly string displayString;
        readonly string compatStringJa;
        readonly string compatStringEn;

        /// <summary>
        /// Each enumeration yields Space, Zero, DoubleByteSpace, DoubleByteZero, i.e. positions 0
        /// to 3; reordering these lines changes every index handed out by IndexOf.
        /// </summary>
        public static IEnumerable<Padding> Paddings
        {
            get
            {
                yield return Space;
                yield return Zero;
                yield return DoubleByteSpace;
                yield return DoubleByteZero;
            }
        }

        /// <summary>
        /// Private, so the four static instances are the only paddings that can exist.
        /// </summary>
        private Padding(string value, string displayString, string compatStringJa, string compatStringEn)
        {
            this.value = value;
            this.displayString = displayString;
            this.compatStringJa = compatStringJa;
            this.compatStringEn = compatStringEn;
        }

        public string Value
        {
            get { return value; }
        }

        public string DisplayString
        {
            get { return displayString; }
        }

        public string CompatStringJa
        {
            get { return compatStringJa; }
        }

        public string CompatStringEn
        {
            get { return compatStringEn; }
        }

        /// <summary>
        /// E.g. "SINGLE_BYTE_ZERO" and "Zero" both resolve to Zero's display string; the localized
        /// display string itself is not among the compared values.
        /// </summary>
        public static string ToDisplayString(string value)
        {
            foreach (var padding in Paddings)
            {
                if (padding.Value        == value ||
                    padding.CompatStringJa == value ||
                    padding.CompatStringEn == value)
                {
                    return padding.DisplayString;
                }
            }

            // Unknown text, such as a user-entered character, is returned unchanged.
            return value;
        }

        /// <summary>
        /// Inverse lookup that recognizes only the localized display string; compatibility labels
        /// are not matched here and come back unchanged.
        /// </summary>
        public static string ToValue(string displayString)
        {
            foreach (var padding in Paddings)
            {
                if (padding.DisplayString == displayString)
                {
                    return padding.Value;
                }
            }

            return displayString;
        }

        /// <summary>
        /// E.g. DoubleByteSpace's display string gives 2, the third item yielded by Paddings.
        /// </summary>
        public static int IndexOf(string displayString)
        {
            var index = 0;
            foreach (var padding in Paddings)
            {
                if (padding.DisplayString == displayString)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }
    }
}
