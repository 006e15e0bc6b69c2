/*
 * Holds the node names that ModelSerializer reads and writes, together with predicates that
 * compare a node's name with one of them. The Compat names are camelCase alternatives that
 * SetupField and the option readers accept alongside the snake_case names. Serialize writes only
 * the snake_case forms. Because the switch statements in ModelSerializer use these strings as case
 * labels, they must stay const. All predicates use exact, case-sensitive string equality.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using Models.Properties;

    /// <summary>構造テキスト定義編集WizardのModelのシリアライザで使用しているノード情報です。</summary>
    public static class Nodes
    {
        /// <summary>構造テキスト情報のルートとなるノードです。</summary>
        public const string Root = "root";
        
        /// <summary>入力ノードです。</summary>
        public const string Input = "input";
        
        /// <summary>出力ノードです。</summary>
        public const string Output = "output";
        
        /// <summary>グループノードです。</summary>
        public const string Group = "group";
        
        /// <summary>レコードを括るノードです。</summary>
        public const string Records = "records";
        
        /// <summary>レコードノードです。</summary>
        public const string Record = "record";
        
        /// <summary>フィールドを括るノードです。</summary>
        public const string Fields = "fields";
        
        /// <summary>フィールドノードです。</summary>
        public const string Field = "field";
        
        /// <summary>名前ノードです。</summary>
        public const string Name = "name";
        
        /// <summary>繰り返しの回数ノードです。</summary>
        public const string Occurrence = "occurrence";
        
        /// <summary>必須ノードです。</summary>
        public const string Required = "required";
        
        /// <summary>タイプノードです。</summary>
        public const string Type = "type";
        
        /// <summary>フィールドの長さを保持するノードです。</summary>
        public const string Length = "length";
        
        /// <summary>どこから値を抽出するかを保持するノードです。</summary>
        public const string StartPoint = "start_point";
        
        /// <summary>フィールドの値が足りない場合に埋める値を保持するノードです。</summary>
        public const string Padding = "padding";
        
        /// <summary>パディングモードを保持するノードです。</summary>
        public const string PaddingMode = "padding_mode";
        
        /// <summary>寄せを保持するノードです。</summary>
        public const string Justification = "justification";
        
        /// <summary>フィールドのパスを保持するノードです。</summary>
        public const string Path = "path";
        
        /// <summary>リンクIDを保持するノードです。</summary>
        public const string LinkId = "link_id";
        
        /// <summary>タグを保持するノードです。</summary>
        public const string Tag = "tag";
        
        /// <summary>日付のフォーマットを保持するノードです。</summary>
        public const string DateFormat = "date_format";
        
        /// <summary>日付のフォーマットを保持するノードです。</summary>
        public const string CompatDateFormat = "dateFormat";
        
        /// <summary>スケールを保持するノードです。</summary>
        public const string Scale = "scale";
        
        /// <summary>符号タイプを保持するノードです。</summary>
        public const string SignType = "sign_type";
        
        /// <summary>符号タイプを保持するノードです。</summary>
        public const string CompatSignType = "signType";
        
        /// <summary>ゾーンニブルを保持するノードです。</summary>
        public const string ZoneNibble = "zone_nibble";
        
        /// <summary>ゾーンニブルを保持するノードです。</summary>
        public const string CompatZoneNibble = "zoneNibble";
        
        /// <summary>プラスのニブルを保持するノードです。</summary>
        public const string PlusNibble = "plus_nibble";
        
        /// <summary>プラスのニブルを保持するノードです。</summary>
        public const string CompatPlusZoneNibble = "plusZoneNibble";
        
        /// <summary>マイナスのニブルを保持するノードです。</summary>
        public const string MinusNibble = "minus_nibble";
        
        /// <summary>マイナスのニブルを保持するノードです。</summary>
        public const string CompatMinusZoneNibble = "minusZoneNibble";
        
        /// <summary>データ定義作成方法を保持するノードです。</summary>
        public const string FixedAttr = "fixed_attr";
        
        /// <summary>文字列の表示文字コードを保持するノードです。</summary>
        public const string Charset = "charset";
        
        #region 判別子
        /// <summary>入力ノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>入力ノードならばtrue。それ以外はfalse。</returns>
        public static bool IsInput(TreeProperty.Node node)
        {
            // The comparison is ordinal and case-sensitive, so a node named "Input" does not
            // match. A null node throws NullReferenceException.
            return Input == node.Name;
        }

        /// <summary>出力ノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>出力ノードならばtrue。それ以外はfalse。</returns>
        public static bool IsOutput(TreeProperty.Node node)
        {
            // Deserialize routes a node that passes this test to the format reader.
            return Output == node.Name;
        }

        /// <summary>グループノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>グループノードならばtrue。それ以外はfalse。</returns>
        public static bool IsGroup(TreeProperty.Node node)
        {
            // Only the structured root reader uses this test, so a "group" node elsewhere is
            // skipped.
            return Group == node.Name;
        }

        /// <summary>複数レコードノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>複数レコードノードならばtrue。それ以外はfalse。</returns>
        public static bool IsRecords(TreeProperty.Node node)
        {
            // "records" and "record" differ only by the final letter. Exact equality keeps them
            // apart, so a "records" wrapper never passes IsRecord.
            return Records == node.Name;
        }

        /// <summary>レコードノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>レコードノードならばtrue。それ以外はfalse。</returns>
        public static bool IsRecord(TreeProperty.Node node)
        {
            // This test is applied only directly under "input". Inside a "records" wrapper, every
            // child is taken as a record without it.
            return Record == node.Name;
        }

        /// <summary>フィールド括りノードか否かを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>フィールド括りノードならばtrue。それ以外はfalse。</returns>
        public static bool IsFields(TreeProperty.Node node)
        {
            // This matches the wrapper holding the fields, not a single "field" node. Both the
            // output reader and the record reader rely on it.
            return Fields == node.Name;
        }

        /// <summary>名前ノードかどうかを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>名前ノードならtrue、それ以外ならfalse。</returns>
        public static bool IsName(TreeProperty.Node node)
        {
            // Group and record readers use this predicate, while field names are matched by the
            // switch in SetupField.
            return Name == node.Name;
        }

        /// <summary>繰り返し回数ノードかどうかを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>繰り返し回数ノードならtrue、それ以外ならfalse。</returns>
        public static bool IsOccurrence(TreeProperty.Node node)
        {
            // A match sends the value either to the unlimited check or to int.Parse.
            return Occurrence == node.Name;
        }

        /// <summary>必須ノードかを判断します。</summary>
        /// <param name="node">XMLノード。</param>
        /// <returns>必須ノードならtrue、それ以外ならfalse。</returns>
        public static bool IsRequired(TreeProperty.Node node)
        {
            // A match sends the value to bool.Parse, which accepts "true" or "false" in any letter
            // case.
            return Required == node.Name;
        }
        #endregion 判別
    }
}
