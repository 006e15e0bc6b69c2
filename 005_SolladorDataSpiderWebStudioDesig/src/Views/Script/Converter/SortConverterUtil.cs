/*
 * Translates the sort settings' data-type and order codes to localized display strings and back.
 * Two static dictionaries pair each code constant with a ConverterStrings resource. The
 * DisplayName methods look up by code, the FromDisplayName methods scan the values in reverse, and
 * the Selections methods list the display strings, so a string picked from a list converts back
 * through the matching FromDisplayName method. Every lookup answers null for null or unknown
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// 並び順コンバータをサポートするユーティリティクラスです。
    /// </summary>
    public static class SortConverterUtil
    {
        #region データ型定数

        /// <summary>
        /// データ型の値：文字列
        /// </summary>
        public const string ValueSortAsTypeString = "STRING";

        /// <summary>
        /// データ型の値：数値
        /// </summary>
        public const string ValueSortAsTypeNumber = "NUMBER";

        /// <summary>
        /// データ型の値：日時
        /// </summary>
        public const string ValueSortAsTypeDateTime = "DATETIME";

        #endregion

        #region 並び順定数

        /// <summary>
        /// 順序の値：昇順
        /// </summary>
        public const string ValueSortInOrderAscending = "ASCENDING";

        /// <summary>
        /// 順序の値：降順
        /// </summary>
        public const string ValueSortInOrderDescending = "DESCENDING";

        #endregion
        #region データ型リソース定義

        /// <summary>
        /// This maps each sort data type code to its display string. The reverse lookup assumes the
        /// three resource strings differ from each other.
        /// </summary>
        private static readonly Dictionary<string, string> SortAsTypes = new Dictionary<string, string>() 
        {
            {
                ValueSortAsTypeString,
                ConverterStrings.SortAsTypeString
            },
            {
                ValueSortAsTypeNumber,
                ConverterStrings.SortAsTypeNumber
            },
            {
                ValueSortAsTypeDateTime,
                ConverterStrings.SortAsTypeDateTime
            }
        };

        #endregion

        #region 並び順リソース定義

        /// <summary>
        /// This maps the ascending and descending codes to their display strings, in the same shape
        /// as SortAsTypes.
        /// </summary>
        private static readonly Dictionary<string, string> SortInOrders = new Dictionary<string, string>()
        {
            {
                ValueSortInOrderAscending,
                ConverterStrings.SortInOrderAscending
            },
            {
                ValueSortInOrderDescending,
                ConverterStrings.SortInOrderDescending
            }
        };

        #endregion

        #region データ型取得/設定メソッド

        /// <summary>
        /// データ型から表示名を取得します。
        /// </summary>
        /// <param name="dataType">データ型</param>
        /// <returns>表示名</returns>
        public static string GetDataTypeDisplayName(string dataType)
        {
            // Null is tested before ContainsKey, which throws on a null key; unknown codes also
            // return null.
            if (dataType == null || !SortAsTypes.ContainsKey(dataType))
            {
                return null;
            }

            return SortAsTypes[dataType];
        }

        /// <summary>
        /// 表示名からデータタイプを取得します。
        /// </summary>
        /// <param name="displayName">表示名</param>
        /// <returns>データ型</returns>
        public static string GetDataTypeFromDisplayName(string displayName)
        {
            // This is a linear reverse lookup with case-sensitive ordinal comparison. A null,
            // empty or unmatched name gives null.
            if (!string.IsNullOrEmpty(displayName))
            {
                foreach (var pair in SortAsTypes)
                {
                    if (pair.Value.Equals(displayName))
                    {
                        return pair.Key;
                    }
                }
            }

            return null;
        }

        #endregion

        #region 順序取得/設定メソッド

        /// <summary>
        /// 順序から表示名を取得します。
        /// </summary>
        /// <param name="order">順序</param>
        /// <returns>表示名</returns>
        public static string GetOrderDisplayName(string order)
        {
            // This uses the same guard as GetDataTypeDisplayName: a null or unknown order code
            // gives null.
            if (order == null || !SortInOrders.ContainsKey(order))
            {
                return null;
            }

            return SortInOrders[order];
        }

        /// <summary>
        /// 表示名から順序を取得します。
        /// </summary>
        /// <param name="displayName">表示名</param>
        /// <returns>順序</returns>
        public static string GetOrderFromDisplayName(string displayName)
        {
            // This runs the same reverse scan over the order map, e.g. the ascending display
            // string returns "ASCENDING".
            if (!string.IsNullOrEmpty(displayName))
            {
                foreach (var pair in SortInOrders)
                {
                    if (pair.Value.Equals(displayName))
                    {
                        return pair.Key;
                    }
                }
            }

            return null;
        }

        #endregion

        #region リスト取得メソッド

        /// <summary>
        /// データ型のリストを取得します。
        /// </summary>
        /// <returns>データ型のリスト</returns>
        public static IList<string> GetDataTypeSelections()
        {
            // A new list of display strings is built on each call, so changing it does not affect
            // the map.
            return SortAsTypes.Select(pair => pair.Value).ToList();
        }

        /// <summary>
        /// 順序のリストを取得します。
        /// </summary>
        /// <returns>順序のリスト</returns>
        public static IList<string> GetOrderSelections()
        {
            return SortInOrders.Select(pair => pair.Value).ToList();
        }

        #endregion
    }
}
