/*
 * Maps data type names to integer codes and back, and sorts codes into numeric, integer and
 * floating-point ranges. The codes rise from byte (0) through BigDecimal (6), then continue with
 * boolean (7), String (9), Date (10) and byte[] (11), with -1 for undefined.
 * JoinConverterUtil.DecideInclusiveType relies on this ordering when it bases its result on the
 * larger code. IsNumericalType covers 0 to 6, IsIntegerType covers 0 to 3, and IsFloatingPointType
 * covers only 4 and 5, so BigDecimal counts as numeric but not as floating point.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// データ型を表す文字列を操作するユーティリティクラスです。
    /// </summary>
    public static class TableDataTypeUtil
    {
        /// <summary>
        /// Names are matched case-sensitively, so "String" and "Date" must be capitalized while the
        /// primitive names are lowercase.
        /// </summary>
        private const String TypeNameUndefined = "undefined";
        private const String TypeNameByte = "byte";
        private const String TypeNameShort = "short";
        private const String TypeNameInt = "int";
        private const String TypeNameLong = "long";
        private const String TypeNameFloat = "float";
        private const String TypeNameDouble = "double";
        private const String TypeNameBigDecimal = "BigDecimal";
        private const String TypeNameBoolean = "boolean";
        private const String TypeNameString = "String";
        private const String TypeNameDate = "Date";
        private const String TypeNameByteArray = "byte[]";

        /// <summary>
        /// No type has code 8, so ParseType never returns it and ToString rejects it.
        /// </summary>
        private static readonly IDictionary<String, int> String2Int = new Dictionary<String, int>
        {
            { TypeNameUndefined, -1 },
            { TypeNameByte, 0 },
            { TypeNameShort, 1 },
            { TypeNameInt, 2 },
            { TypeNameLong, 3 },
            { TypeNameFloat, 4 },
            { TypeNameDouble, 5 },
            { TypeNameBigDecimal, 6 },
            { TypeNameBoolean, 7 },
            { TypeNameString, 9 },
            { TypeNameDate, 10 },
            { TypeNameByteArray, 11 }
        };

        /// <summary>
        /// データ型を表す文字列を値に変換します。
        /// </summary>
        /// <param name="type">データ型を表す文字列</param>
        /// <returns>データ型を表す値</returns>
        public static int ParseType(String type)
        {
            // Null, empty and unknown names all map to -1, the same code as "undefined".
            // IsNullOrEmpty also keeps a null key away from ContainsKey.
            if (String.IsNullOrEmpty(type) || !String2Int.ContainsKey(type))
            {
                return -1;
            }

            return String2Int[type];
        }

        /// <summary>
        /// データ型から文字列に変換します。
        /// </summary>
        /// <param name="type">データ型</param>
        /// <returns>文字列</returns>
        public static String ToString(int type)
        {
            // This is the inverse of String2Int: every code that ParseType returns gives back its
            // name, e.g. 6 gives "BigDecimal".
            switch (type)
            {
                case -1:
                    return TypeNameUndefined;
                case 0:
                    return TypeNameByte;
                case 1:
                    return TypeNameShort;
                case 2:
                    return TypeNameInt;
                case 3:
                    return TypeNameLong;
                case 4:
                    return TypeNameFloat;
                case 5:
                    return TypeNameDouble;
                case 6:
                    return TypeNameBigDecimal;
                case 7:
                    return TypeNameBoolean;
                case 9:
                    return TypeNameString;
                case 10:
                    return TypeNameDate;
                case 11:
                    return TypeNameByteArray;
            }

            // Codes outside -1..11, and the gap at 8, end here with an ArgumentException.
            throw new ArgumentException("can't get type string");
        }

        /// <summary>
        /// 数値型かどうかを判定します。
        /// </summary>
        /// <param name="type">データ型</param>
        /// <returns>数値型かどうか</returns>
        public static bool IsNumericalType(int type)
        {
            // byte から BigDecimal まで
            return 0 <= type && type <= 6;
        }

        /// <summary>
        /// 整数型かどうかを判定します。
        /// </summary>
        /// <param name="type">データ型</param>
        /// <returns>整数型かどうか</returns>
        public static bool IsIntegerType(int type)
        {
            // byte から long まで
            return 0 <= type && type <= 3;
        }

        /// <summary>
        /// 浮動小数点型かどうかを判定します。
        /// </summary>
        /// <param name="type">データ型</param>
        /// <returns>浮動小数点型かどうか</returns>
        public static bool IsFloatingPointType(int type)
        {
            // float または double
            return type == 4 || type == 5;
        }
    }
}
