/*
 * Builds the Velocity expression that selects the repeated elements of an injected XML input,
 * starting at $start for a script variable and at $component otherwise. For table-shaped schemas
 * it emits an expression based on rows. For other schemas it walks the element's ancestors to
 * build a getChild chain that ends in getChildren. LoopCodeSnippet uses this expression as its
 * collection and also reads InputVariableName and Element from it.
 */
using System;
using System.Text;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// XML モデルのある要素の置換コードを生成するコード スニペットです。
    /// </summary>
    /// <remarks>
    /// 注入方式がスクリプト変数の場合は $start、コンポーネントへのデータ入力方式固定なら $component を生成します。
    /// </remarks>
    public class SchemaElementCodeSnippet : ICodeSnippet
    {
        /// <summary>
        /// 注入 XML 変数名を取得または設定します。
        /// </summary>
        /// <remarks>
        /// このキー名には、データ注入元のコンポーネント名を含みます。
        /// KEY_COMPONENT_INPUTDATA_.* の形式であるため、一意な変数名を生成するには
        /// .replace("KEY_COMPONENT_INPUTDATA_", "") を適用し変数名を抽出します。
        /// </remarks>
        public string XmlInputKey { get; set; }

        /// <summary>
        /// 要素のスキーマモデルを取得または設定します。
        /// </summary>
        public SchemaElementModel Element { get; set; }

        /// <summary>
        /// 注入スクリプト変数であるかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsXmlScriptVariable { get; set; }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            get
            {
                // Requires a non-empty key and an element; InputVariableName reads XmlInputKey and
                // HasError reads Element directly, so both expect these values to be set.
                return string.IsNullOrEmpty(XmlInputKey)
                    || Element == null;
            }
        }

        /// <summary>
        /// XML 注入変数名を取得します。
        /// </summary>
        /// <remarks>
        /// このキー名には、データ注入元のコンポーネント名を含みます。
        /// KEY_COMPONENT_INPUTDATA_.* の形式であるため、一意な変数名を生成するには
        /// .replace("KEY_COMPONENT_INPUTDATA_", "") を適用し変数名を抽出します。
        /// </remarks>
        public string InputVariableName
        {
            // Strips the injection prefix; for example KEY_COMPONENT_INPUTDATA_orders gives
            // orders.
            get { return XmlInputKey.Replace("KEY_COMPONENT_INPUTDATA_", ""); }
        }

        /// <summary>
        /// ルート要素なら真を返します。
        /// </summary>
        public bool HasError
        {
            // Only a non-root element can be the loop target; ErrorMessage turns this flag into
            // the text shown to the user.
            get { return this.Element.IsRootElement; }
        }

        /// <summary>
        /// エラーメッセージを取得します。
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (this.HasError)
                {
                    return "要素だけを繰り返し対象データとして指定できます。";
                }
                return "";
            }
        }

        /// <summary>
        /// Velocity 置換文字列を生成します。
        /// </summary>
        /// <returns>Velocity 置換文字列。</returns>
        public string GenerateCode()
        {
            if (RequireSetting)
            {
                throw new InvalidOperationException("code snippet requires settings.");
            }
            var builder = new StringBuilder();
            if (IsXmlScriptVariable)
            {
                builder.Append(@"$start.");
            }
            else
            {
                builder.Append("$component.");
            }
            builder.Append(InputVariableName);
            builder.Append(".");

            // The table check is made on the root of the element's tree, not on the element
            // itself.
            if (SchemaUtil.IsTableModelSchema(Element.GetRootElement()))
            {
                // column(列) - getColumnValue(colName or idx)
                if (Element.Name == "column")
                {
                    // The element's Predicate is inserted as is; with key
                    // KEY_COMPONENT_INPUTDATA_orders and predicate 2 this gives
                    // $component.orders.rows.getColumnValue(2).
                    builder.Append(@"rows.getColumnValue(").Append(Element.Predicate).Append(")");
                }
                if (Element.Name == "row")
                {
                    // Any element name other than column or row in a table schema adds nothing
                    // after the variable name and its dot.
                    builder.Append(@"rows");
                }
                
            }
            else
            {
                // The walk starts at the parent because the closing getChildren selects the
                // element itself; for root/order/item this yields
                // $component.orders.getChild("order").getChildren("item").
                var parentElement = Element.ParentElement;
                TraverseElementPath(parentElement, elm =>
                {
                    if (!elm.IsRootElement)
                    {
                        builder.Append(@"getChild(""")
                            .Append(elm.Name)
                            .Append(@""").");
                    }
                });
                builder.Append(@"getChildren(""")
                    .Append(Element.Name)
                    .Append(@""")");
            }
            return builder.ToString();
        }
        /// <summary>
        /// Visits ancestors from the root down by recursing before calling the handler; a null
        /// element stops the recursion.
        /// </summary>
        private void TraverseElementPath(SchemaElementModel element, Action<SchemaElementModel> handler)
        {
            if (element == null) return;
            this.TraverseElementPath(element.ParentElement, handler);

            handler(element);
        }
    }
}
