/*
 * Defines a closed set of five sign-type options, each holding a stored value, a display label
 * from the resources and a short code. The private constructor means only the static instances
 * exist, so reference equality identifies an option. Types lists the options in order, and
 * FromValue maps text back to one of them.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText {
    public class SignType {
        public static readonly SignType None = new SignType("none", StructuredTextStrings.SignTypeNoneComboBoxItem, "N");
        public static readonly SignType Leading = new SignType("leading", StructuredTextStrings.SignTypeLeadingComboBoxItem, "L");
        public static readonly SignType LeadingSeparate = new SignType("leading.separate", StructuredTextStrings.SignTypeLeadingSeparateComboBoxItem, "LS");
        public static readonly SignType Trailing = new SignType("trailing", StructuredTextStrings.SignTypeTrailingComboBoxItem, "T");
        public static readonly SignType TrainlingSeparate = new SignType("trailing.separate", StructuredTextStrings.SignTypeTrailingSeparateComboBoxItem, "TS");
        private readonly string value;
        private readonly string displayString;
        private readonly string shortCut;

        private SignType(string value, string displayString, string shortCut) {
            this.value = value;
            this.displayString = displayString;
            this.shortCut = shortCut;
        }

        /// <summary>
        /// Yields the instances in this fixed order, which is also the order FromValue and
        /// FromDisplayString search.
        /// </summary>
        public static IEnumerable<SignType> Types {
            get {
                yield return None;
                yield return Leading;
                yield return LeadingSeparate;
                yield return Trailing;
                yield return TrainlingSeparate;
            }
        }

        public string Value {
            get {
                return value;
            }
        }

        public string DisplayString {
            get {
                return displayString;
            }
        }

        public string ShortCut {
            get {
                return shortCut;
            }
        }

        public static SignType FromValue(string value) {
            foreach(SignType signType in SignType.Types) {
                // Stored values are matched case-insensitively through lower-casing, and short
                // codes through upper-casing. For example, "LEADING.SEPARATE" matches by value and
                // "ls" matches by short code, both giving LeadingSeparate. A null argument throws
                // NullReferenceException at ToLower.
                if(signType.Value == value.ToLower() || signType.ShortCut == value.ToUpper()) {
                    return signType;
                }
            }
            // Text that matches no value or short code falls back to an exact, case-sensitive
            // comparison with the display labels.
            return SignType.FromDisplayString(value);
        }

        private static SignType FromDisplayString(string displayString) {
            foreach(SignType signType in SignType.Types) {
                if(signType.DisplayString == displayString) {
                    return signType;
                }
            }
            // Unrecognised text maps to None instead of failing, so for example "x" yields None.
            return SignType.None;
        }
    }
}
