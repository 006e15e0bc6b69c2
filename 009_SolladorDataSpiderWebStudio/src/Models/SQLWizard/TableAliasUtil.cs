/*
 * Generates table aliases from two static counters shared by every caller. It gives A through Z
 * first, then two-letter aliases AA through ZZ, then starts again at A, so 702 aliases come out
 * before one repeats. GetFirstCharIndex and GetIndex expose the counters, SetInitialIndex restores
 * a saved pair, and Reset returns to the start.
 */
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// テーブル エイリアスを生成が複数ウィンドウにまたがってもエイリアスが被らないように管理する。
    /// </summary>
    public class TableAliasUtil
    {
        private TableAliasUtil()
        {}

        private static readonly char[] ALIAS_CHARS = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 
                                                       'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V',
                                                       'W', 'X', 'Y', 'Z' };

        /// <summary>
        /// -1 means no leading letter; 0 to 25 picks the leading letter from ALIAS_CHARS.
        /// </summary>
        private static int firstCharIndex = GetResetFirstCharIndex();
        private static int index = GetResetIndex();

        /// <summary>
        /// 開始のエイリアスの最初の文字のインデックス番号。
        /// </summary>
        public static int GetResetFirstCharIndex()
        {
            return -1;
        }

        /// <summary>
        /// 開始のエイリアスのインデックス番号
        /// </summary>
        public static int GetResetIndex()
        {
            return 0;
        }

        /// <summary>
        /// 現在の先頭文字のインデックス。
        /// </summary>
        public static int GetFirstCharIndex()
        {
            return firstCharIndex;
        }

        /// <summary>
        /// 現在のインデックス。
        /// </summary>
        public static int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// 次のエイリアスを取得する。
        /// </summary>
        public static string NextAlias()
        {
            StringBuilder builder = new StringBuilder();

            // Trace: from (-1, 25) this yields "Z" and the counters move to (0, 0), so the next
            // call gives "AA". After "ZZ", firstCharIndex reaches 26 and resets to -1.
            if ((firstCharIndex >= 0) && (firstCharIndex < TableAliasUtil.ALIAS_CHARS.Length))
            {
                builder.Append(TableAliasUtil.ALIAS_CHARS[firstCharIndex]);
            }
            builder.Append(TableAliasUtil.ALIAS_CHARS[index++]);

            if (index == TableAliasUtil.ALIAS_CHARS.Length)
            {
                index = GetResetIndex();
                firstCharIndex = firstCharIndex + 1;
                if (firstCharIndex == TableAliasUtil.ALIAS_CHARS.Length)
                {
                    firstCharIndex = GetResetFirstCharIndex();
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 次にNextAlias()で取得するエイリアスを初期化します。
        /// ※必ずすべてのテーブルエイリアスが開放（unregister）された状態で
        ///   呼ぶこと
        /// </summary>
        public static void Reset()
        {
            TableAliasUtil.firstCharIndex = GetResetFirstCharIndex();
            TableAliasUtil.index = GetResetIndex();
        }

        /// <summary>
        /// 指定された引数で、Aliasのインデックスを初期化する。
        /// ※初期化する前に、全てのAliasが使用されていないことを確認すること。
        /// </summary>
        public static void SetInitialIndex(int initFirstCharIndex, int initIndex)
        {
            // The values are not range-checked: index must stay within 0 to 25, or the next
            // NextAlias call throws IndexOutOfRangeException.
            firstCharIndex = initFirstCharIndex;
            index = initIndex;
        }
    }
}
