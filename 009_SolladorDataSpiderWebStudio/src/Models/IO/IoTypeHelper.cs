/*
 * Maps the IoType enum to three string forms: a fixed type string, a localized display string
 * taken from ModelsStrings, and an image resource path. ToTypeString and FromTypeString convert in
 * opposite directions over the eight fixed values. ToDisplayString and FromDisplayString do the
 * same over the display fields. The static constructor fills the display fields, so display
 * conversions depend on that step having run.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Models.IO {
    public static class IoTypeHelper {
        /// <summary>
        /// Fixed type strings. FromTypeString compares input against these by value, so each must
        /// stay distinct, or the earlier check in FromTypeString wins.
        /// </summary>
        public static readonly String String = "string";
        public static readonly String Integer = "int";
        public static readonly String Decimal = "decimal";
        public static readonly String Date = "date";
        public static readonly String Boolean = "boolean";
        public static readonly String Bytes = "bytes";
        public static readonly String Xml = "xml";
        public static readonly String None = "";

        /// <summary>
        /// Localized labels, mutable and null until the static constructor's delegate runs.
        /// ToDisplayString returns them as they are, null included.
        /// </summary>
        public static String StringDisplayString;
        public static String IntegerDisplayString;
        public static String DecimalDisplayString;
        public static String DateDisplayString;
        public static String BooleanDisplayString;
        public static String BytesDisplayString;
        public static String XmlDisplayString;
        public static String NoneDisplayString;

        /// <summary>
        /// The labels are assigned inside a delegate passed to ThreadUtil.InvokeInMainThread, so
        /// any read before that delegate has run sees null.
        /// </summary>
        static IoTypeHelper() {
            ThreadUtil.InvokeInMainThread(() => {
                StringDisplayString = ModelsStrings.TypeString;
                IntegerDisplayString = ModelsStrings.TypeInteger;
                DecimalDisplayString = ModelsStrings.TypeDecimal;
                DateDisplayString = ModelsStrings.TypeDate;
                BooleanDisplayString = ModelsStrings.TypeBoolean;
                BytesDisplayString = ModelsStrings.TypeBytes;
                XmlDisplayString = ModelsStrings.TypeXml;
                NoneDisplayString = ModelsStrings.TypeString;
            });
        }

        /// <summary>
        /// Returns the fixed string for each enum member, so IoType.Integer gives "int". A value
        /// outside the eight named cases, such as an integer cast to IoType, throws
        /// ArgumentException.
        /// </summary>
        public static String ToTypeString(this IoType type) {
            switch (type) {
                case IoType.String: return String;
                case IoType.Integer: return Integer;
                case IoType.Decimal: return Decimal;
                case IoType.Date: return Date;
                case IoType.Boolean: return Boolean;
                case IoType.Bytes: return Bytes;
                case IoType.Xml: return Xml;
                case IoType.None: return None;
                default: throw new ArgumentException("Unsupported type. type=" + type);
            }
        }

        public static String ToDisplayString(this IoType type) {
            switch (type) {
                case IoType.String: return StringDisplayString;
                case IoType.Integer: return IntegerDisplayString;
                case IoType.Decimal: return DecimalDisplayString;
                case IoType.Date: return DateDisplayString;
                case IoType.Boolean: return BooleanDisplayString;
                case IoType.Bytes: return BytesDisplayString;
                case IoType.Xml: return XmlDisplayString;
                case IoType.None: return NoneDisplayString;
                default: throw new ArgumentException("Unsupported type. type=" + type);
            }
        }

        /// <summary>
        /// Checks each fixed string in order with value equality, and the first match wins. "int"
        /// returns IoType.Integer and "" returns IoType.None, while null or any other text throws
        /// ArgumentException.
        /// </summary>
        public static IoType FromTypeString(String typeString) {
            if (typeString == String) return IoType.String;
            if (typeString == Integer) return IoType.Integer;
            if (typeString == Decimal) return IoType.Decimal;
            if (typeString == Date) return IoType.Date;
            if (typeString == Boolean) return IoType.Boolean;
            if (typeString == Bytes) return IoType.Bytes;
            if (typeString == Xml) return IoType.Xml;
            if (typeString == None) return IoType.None;
            throw new ArgumentException("Unsupported value type. valueType=" + typeString);
        }

        /// <summary>
        /// Reverse of ToDisplayString, checked in the same order. The comparison is by value, so if
        /// two fields hold equal text, that text resolves to the earlier enum member.
        /// </summary>
        public static IoType FromDisplayString(String displayString) {
            if (displayString == StringDisplayString) return IoType.String;
            if (displayString == IntegerDisplayString) return IoType.Integer;
            if (displayString == DecimalDisplayString) return IoType.Decimal;
            if (displayString == DateDisplayString) return IoType.Date;
            if (displayString == BooleanDisplayString) return IoType.Boolean;
            if (displayString == BytesDisplayString) return IoType.Bytes;
            if (displayString == XmlDisplayString) return IoType.Xml;
            if (displayString == NoneDisplayString) return IoType.None;
            throw new ArgumentException("Unsupported value type. valueDisplayString=" + displayString);
        }

        /// <summary>
        /// Unlike the other mappings, this one never throws: None and any unnamed value fall
        /// through to the generic icon path.
        /// </summary>
        public static String ToImageUri(this IoType type) {
            switch (type) {
                case IoType.String: return "/WebStudio.Studio;component/Images/Variable_string_small.png";
                case IoType.Integer: return "/WebStudio.Studio;component/Images/Variable_int_small.png";
                case IoType.Decimal: return "/WebStudio.Studio;component/Images/Variable_decimal_small.png";
                case IoType.Boolean: return "/WebStudio.Studio;component/Images/Variable_boolean_small.png";
                case IoType.Bytes: return "/WebStudio.Studio;component/Images/Variable_binary_small.png";
                case IoType.Date: return "/WebStudio.Studio;component/Images/Variable_date_small.png";
                case IoType.Xml: return "/WebStudio.Studio;component/Images/Variable_xml_small.png";
                default: return "/WebStudio.Studio;component/Images/Variable_small.png";
            }
        }

    }
}
