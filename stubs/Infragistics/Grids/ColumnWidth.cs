// Stands in for Infragistics' ColumnWidth: a XamGrid column's width, in pixels, as a share of the
// space left (star) or sized to its content (Auto); XAML writes it as "100", "2*", "*" or "Auto".
using System;
using System.ComponentModel;
using System.Globalization;

namespace Infragistics.Controls.Grids
{
    [TypeConverter(typeof(ColumnWidthConverter))]
    public struct ColumnWidth
    {
        private readonly double _value;
        private readonly bool _isStar;
        private readonly bool _isAuto;
        private readonly bool _isSet;

        public ColumnWidth(double value, bool isStar)
        {
            this._value = value;
            this._isStar = isStar;
            this._isAuto = false;
            this._isSet = true;
        }

        private ColumnWidth(bool auto)
        {
            this._value = 0;
            this._isStar = false;
            this._isAuto = auto;
            this._isSet = true;
        }

        public static ColumnWidth Star
        {
            get { return new ColumnWidth(1, true); }
        }

        /// <summary>
        /// Internal here, unlike the real ColumnWidth, which exposes Auto publicly beside
        /// SizeToHeader, SizeToCells and InitialAuto.
        /// </summary>
        internal static ColumnWidth Auto
        {
            get { return new ColumnWidth(true); }
        }

        internal double Value
        {
            get { return this._value; }
        }

        internal bool IsStar
        {
            get { return this._isStar; }
        }

        internal bool IsAuto
        {
            get { return this._isAuto; }
        }

        /// <summary>False for the default value, which leaves a column at its grid's ColumnWidth.</summary>
        internal bool IsSet
        {
            get { return this._isSet; }
        }
    }

    public class ColumnWidthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            text = text.Trim();
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
                return ColumnWidth.Auto;
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                string factor = text.Substring(0, text.Length - 1);
                return new ColumnWidth(factor.Length == 0 ? 1 : double.Parse(factor, CultureInfo.InvariantCulture), true);
            }
            // Text such as "SizeToCells" reaches double.Parse and throws FormatException here,
            // whereas the real converter accepts it.
            return new ColumnWidth(double.Parse(text, CultureInfo.InvariantCulture), false);
        }
    }
}
