/*
 * Builds the Velocity reference $property.<component>.<key> from a component name and a key, both
 * of which can be changed after construction. RequireSetting reports whether either part is still
 * null or empty, and GenerateCode throws until both are set.
 */
using System;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// コンポーネント上で定義された変数の置換コードを生成するコード スニペットです。
    /// </summary>
    /// <remarks>
    /// 生成される文字列の概形は $property.&lt;コンポーネント名&gt;.&lt;変数名&gt; です。
    /// </remarks>
    internal class ComponentVariableCodeSnippet : ICodeSnippet
    {
        /// <summary>
        /// <see cref="ComponentVariableCodeSnippet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="componentName">コンポーネント名。</param>
        /// <param name="key">プロパティ名。</param>
        public ComponentVariableCodeSnippet(string componentName, string key)
        {
            // Values are stored as given; null or empty is accepted here and only rejected later
            // by GenerateCode.
            this.componentName = componentName;
            this.key = key;
        }

        /// <summary>
        /// コンポーネント名を取得または設定します。
        /// </summary>
        public string ComponentName
        {
            get { return componentName; }
            set { componentName = value; }
        }

        /// <summary>
        /// コンポーネントプロパティ名（キー）を取得または設定します。
        /// </summary>
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            // True when either part is null or empty; for example componentName "calc" with key ""
            // still needs setting.
            get { return string.IsNullOrEmpty(componentName) || string.IsNullOrEmpty(key); }
        }

        /// <summary>
        /// Velocity 置換文字列を生成します。
        /// </summary>
        /// <returns>Velocity 置換文字列。</returns>
        public string GenerateCode()
        {
            if( RequireSetting ) {
                throw new InvalidOperationException("code snippet requires settings.");
            }
            // Plain concatenation with no escaping: componentName "calc" and key "rate" yield
            // $property.calc.rate.
            return "$property." + componentName + "." + key;
        }

        private string componentName;
        private string key;
    }
}
