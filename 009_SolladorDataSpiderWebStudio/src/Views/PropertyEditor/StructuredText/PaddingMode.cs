/*
 * Defines the three ways a padding can be specified: choosing from a list, entering it directly,
 * or entering a character code. Each mode carries an internal value, a localized display string
 * and Japanese and English compatibility labels. FromValue matches only the internal value, while
 * FromDisplayString matches the internal value or either compatibility label but not
 * DisplayString. Unlike Padding, both lookups throw ArgumentException on unknown input instead of
 * passing it through.
 */
using System;
using System.Collections.Generic;

using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class PaddingMode
    {
        public static readonly PaddingMode List
            = new PaddingMode("LIST",
                              StructuredTextStrings.SelectFromListRadioButton,
                              "一覧から選択",
                              "List");


        public static readonly PaddingMode Direct
            = new PaddingMode("DIRECT",
                              StructuredTextStrings.EnterDirectlyRadioButton,
                              "直接入力",
                              "Direct");

        public static readonly PaddingMode Charcode
            = new PaddingMode("CHARCODE",
                              StructuredTextStrings.EnterCharacterCodeRadioButton,
                              "文字コード入力",
                              "Code");

        readonly string value;
        readonly string displayString;
        readonly string compatStringJa;
        readonly string compatStringEn;

        /// <summary>
        /// Yields List, Direct, Charcode in that order on every enumeration; the lookups below
        /// return the first match.
        /// </summary>
        public static IEnumerable<PaddingMode> Modes
        {
            get
            {
                yield return List;
                yield return Direct;
                yield return Charcode;
            }
        }

        private PaddingMode(string value, string displayString, string compatStringJa, string compatStringEn)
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
        /// The comparison is exact and case-sensitive: "DIRECT" gives Direct, but the compatibility
        /// label "Direct" is not matched and throws.
        /// </summary>
        public static PaddingMode FromValue(string value)
        {
            foreach (var mode in Modes)
            {
                if (mode.Value == value)
                {
                    return mode;
                }
            }

            throw new ArgumentException(string.Format("unknown value: {0}", value));
        }

        /// <summary>
        /// E.g. "Code", the English label, and "CHARCODE", the internal value, both give Charcode;
        /// an unmatched string throws.
        /// </summary>
        public static PaddingMode FromDisplayString(string value)
        {
            foreach (var mode in Modes)
            {
                if (mode.Value         == value ||
                    mode.CompatStringJa == value ||
                    mode.CompatStringEn == value)
                {
                    return mode;
                }
            }

            throw new ArgumentException(string.Format("unknown display string: {0}", value));
        }
    }
}
