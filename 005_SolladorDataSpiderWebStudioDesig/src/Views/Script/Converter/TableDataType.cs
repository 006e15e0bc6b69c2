/*
 * Holds integer codes for table data types as int constants rather than enum members, so they
 * compare directly with plain int values; TypeUndefined is -1.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public static class TableDataType
    {
        public const int TypeUndefined = -1;
        public const int TypeByte = 0;
        public const int TypeShort = 1;
        public const int TypeInt = 2;
        public const int TypeLong = 3;
        public const int TypeFloat = 4;
        public const int TypeDouble = 5;
        public const int TypeBigDecimal = 6;
        public const int TypeBoolean = 7;
        /// <summary>
        /// No constant takes the value 8; codes jump from 7 to 9.
        /// </summary>
        public const int TypeString = 9;
        public const int TypeDate = 10;
        public const int TypeByteArray = 11;
    }
}
