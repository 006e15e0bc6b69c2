/*
 * Translates join-type and output-source codes to their localized display forms and back, and
 * picks a data type that can hold the values of two given types. Two static dictionaries pair each
 * code with a ConverterStrings resource. The Get methods look up by code and return null for null
 * or unknown input, GetSourceOfOutputKey reverses the lookup by scanning the values, and the
 * Create methods return fresh lists of the display side. DecideInclusiveType turns type names into
 * TableDataTypeUtil codes, combines the codes and turns the result back into a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// コンバータで使われる定数・データ操作を扱うユーティリティクラスです。
    /// </summary>
    public static class JoinConverterUtil
    {
        /// <summary>
        /// Join type codes; each one is both the dictionary key and the Name of its JoinType.
        /// </summary>
        public const string KeyInner = "INNER";
        public const string KeyLeft = "LEFT";
        public const string KeyRight = "RIGHT";

        /// <summary>
        /// LEFT and RIGHT repeat the join type strings, but they live in a separate dictionary, so
        /// the two lookups do not interfere.
        /// </summary>
        public const string KeySourceOfOutputJoinKey = "JOIN_KEY";
        public const string KeySourceOfOutputLeft = "LEFT";
        public const string KeySourceOfOutputRight = "RIGHT";

        /// <summary>
        /// The instances are built once. GetJoinType and CreateJoinTypes hand out these shared
        /// JoinType references, so a change made through one caller is seen by every other caller.
        /// </summary>
        private static readonly IDictionary<String, JoinType> Types = new Dictionary<String, JoinType>
        {
            {
                KeyInner,
                new JoinType
                {
                    Name = KeyInner,
                    Message = ConverterStrings.JoinTypeInner
                } 
            },
            {
                KeyLeft,
                new JoinType
                {
                    Name = KeyLeft,
                    Message = ConverterStrings.JoinTypeLeft
                }
            },
            {
                KeyRight,
                new JoinType
                {
                    Name = KeyRight,
                    Message = ConverterStrings.JoinTypeRight
                }
            },
        };

        /// <summary>
        /// GetSourceOfOutputKey returns the key of a matching value, so the three display strings
        /// need to differ from each other.
        /// </summary>
        private static readonly IDictionary<String, String> SourceOfOutputs = new Dictionary<String, String>
        {
            {
                KeySourceOfOutputJoinKey,
                ConverterStrings.SourceOfOutputJoinKey
            },
            {
                KeySourceOfOutputLeft,
                ConverterStrings.SourceOfOutputLeft
            },
            {
                KeySourceOfOutputRight,
                ConverterStrings.SourceOfOutputRight
            }
        };

        /// <summary>
        /// 名称から結合タイプオブジェクトを取得します。
        /// </summary>
        /// <param name="typeName">ネームストリング</param>
        /// <returns>結合タイプオブジェクト</returns>
        public static JoinType GetJoinType(String typeName)
        {
            // Null is tested first because Dictionary.ContainsKey throws on a null key; unknown
            // names also yield null instead of a KeyNotFoundException.
            if (typeName == null || !Types.ContainsKey(typeName))
            {
                return null;
            }

            return Types[typeName];
        }




        /// <summary>
        /// 結合種別選択肢を作成します。
        /// </summary>
        /// <returns>結合種別選択肢</returns>
        public static IList<JoinType> CreateJoinTypes()
        {
            // A new list is built on each call, so callers can modify it without touching the
            // dictionary.
            return Types.Select(function => function.Value).ToList();
        }




        /// <summary>
        /// 出力側表示名表示用文字列を取得します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>表示名表示用文字列</returns>
        public static String GetSourceOfOutputString(String key)
        {
            // This uses the same guard as GetJoinType: a null or unknown key gives null.
            if (key == null || !SourceOfOutputs.ContainsKey(key))
            {
                return null;
            }

            return SourceOfOutputs[key];
        }




        /// <summary>
        /// 出力側表示名キーを取得します。
        /// </summary>
        /// <param name="displayString">表示用文字列</param>
        /// <returns>表示名キー</returns>
        public static String GetSourceOfOutputKey(String displayString)
        {
            // This is a linear reverse lookup with ordinal, case-sensitive Equals. A null, empty
            // or unmatched display string gives null.
            if (!String.IsNullOrEmpty(displayString))
            {
                foreach (var pair in SourceOfOutputs)
                {
                    if (pair.Value.Equals(displayString))
                    {
                        return pair.Key;
                    }
                }
            }

            return null;
        }



        /// <summary>
        /// 出力側表示名のリストを作成します。
        /// </summary>
        /// <returns>出力側表示名のリスト</returns>
        public static IList<String> CreateSourceOfOutputStrings()
        {
            return SourceOfOutputs.Select(function => function.Value).ToList();
        }



        /// <summary>
        /// 2つのデータ型から包含的にすべての値を含むことができる型を決します。
        /// </summary>
        /// <param name="type1">データ型文字列 1</param>
        /// <param name="type2">データ型文字列 2</param>
        /// <returns>データ型文字列</returns>
        public static String DecideInclusiveType(String type1, String type2)
        {
            // Empty or unrecognized names parse to -1. Because ParseType never yields 8, the
            // combined code is always one that ToString accepts. Example: "int" and "long" parse
            // to 2 and 3 and come back as "long".
            int inclusiveType = DecideInclusiveType(TableDataTypeUtil.ParseType(type1), TableDataTypeUtil.ParseType(type2));
            return TableDataTypeUtil.ToString(inclusiveType);
        }



        /// <summary>
        /// 2つのデータ型から包含的にすべての値を含むことができる型を決します。
        /// </summary>
        /// <param name="type1">データ型 1</param>
        /// <param name="type2">データ型 2</param>
        /// <returns>データ型</returns>
        public static int DecideInclusiveType(int type1, int type2)
        {
            // Equal types return themselves, except byte[] (11), which becomes undefined (-1). Two
            // undefined inputs stay -1.
            if (type1 == type2)
            {
                // byte[] is undefined
                return (type1 == 11) ? -1 : type1;
            }

            // Sorting the pair lets the switch work on the larger code alone, so the result does
            // not depend on argument order.
            int[] array = new int[] { type1, type2 };
            int min = array.Min();
            int max = array.Max();

            switch (max)   // 大きい方を基準に結果が決まるはず。
            {
                case 11: // byte[]
                    return -1;

                // Date combines only with String (9); any other partner gives -1.
                case 10: // Date
                    return (min == 9) ? 10 : -1;

                case 9: // String
                    // A String with float or double widens to BigDecimal (6). With any other
                    // smaller code, the smaller code wins: int and String give int, and undefined
                    // and String give -1.
                    return TableDataTypeUtil.IsFloatingPointType(min) ? 6 : min;

                case 7: // boolean
                    return -1;

                case 6: // BigDecimal
                    return 6;

                // When float or double is the larger code, the result widens to BigDecimal, e.g.
                // int and double give 6.
                case 5: // double
                    return 6;

                case 4: // float
                    return 6;

                // When the larger code is 3 or less, the wider integer wins, e.g. byte and long
                // give long. Undefined (-1) paired with an integer also gives that integer.
                default:
                    // byte, short, int, or long
                    return max;
            }
        }
    }
}
