/*
 * Builds a Velocity expression that reads one attribute of an XML element from a component's
 * injected data. GenerateCode strips the input-key prefix to get the variable name. It then walks
 * from the root down to the attribute's parent element, appending a getChild step for each
 * non-root element, and ends with a getAttributeValue call.
 */
using System;
using System.Text;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// XML モデルのある要素が持つ属性の置換コードを生成するコード スニペットです。
    /// </summary>
    /// <remarks>
    /// 生成される文字列の概形は $component.&lt;注入 XML 変数名&gt;.&lt;親要素名&gt;.getAttributeValue(&lt;属性名&gt;) です。
    /// </remarks>
    public class SchemaAttributeCodeSnippet : ICodeSnippet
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
        /// 要素を持つ属性のスキーマモデルを取得または設定します。
        /// </summary>
        public SchemaAttributeModel Attribute { get; set; }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            get
            {
                // Both the key and the attribute model are required; an empty key counts as
                // missing.
                return string.IsNullOrEmpty(XmlInputKey)
                    || Attribute == null;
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
            var builder = new StringBuilder("$component.");
            // Removes the prefix wherever it occurs, so the key KEY_COMPONENT_INPUTDATA_input1
            // becomes input1.
            builder.Append(XmlInputKey.Replace("KEY_COMPONENT_INPUTDATA_", ""));
            builder.Append(".");
            // The root is skipped, so for root/order/item with attribute id the result is
            // $component.input1.getChild("order").getChild("item").getAttributeValue("id").
            TraverseElementPath(Attribute.ParentElement, elm =>
            {
                if (!elm.IsRootElement)
                {
                    builder.Append(@"getChild(""")
                        .Append(elm.Name)
                        .Append(@""").");
                }
            });
            builder.Append(@"getAttributeValue(""")
                .Append(Attribute.Name)
                .Append(@""")");
            return builder.ToString();
        }

        /// <summary>
        /// Recurses to the topmost ancestor first and calls the handler on the way back, so
        /// elements are visited root first; a null element ends the recursion.
        /// </summary>
        private void TraverseElementPath(SchemaElementModel element, Action<SchemaElementModel> handler)
        {
            if (element == null) return;
            this.TraverseElementPath(element.ParentElement, handler);
            handler(element);
        }
    }
}
