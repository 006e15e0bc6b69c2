/*
 * Produces the Velocity reference $script.<name> for a script variable model, which can be
 * supplied at construction or later through Variable. GenerateCode throws
 * InvalidOperationException while no model is set.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// スクリプト上で定義された変数の置換コードを生成するコード スニペットです。
    /// </summary>
    /// <remarks>
    /// 生成される文字列の概形は $script.&lt;変数名&gt; です。
    /// </remarks>
    public class ScriptVariableCodeSnippet : ICodeSnippet
    {
        /// <summary>
        /// <see cref="ScriptVariableCodeSnippet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ScriptVariableCodeSnippet(VariableModel variableModel) 
        {
            // A null model is accepted and leaves the snippet waiting for a setting.
            this.variableModel = variableModel;
        }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            get { return variableModel == null; }
        }

        /// <summary>
        /// スクリプト変数へのモデルを取得または設定します。
        /// </summary>
        public VariableModel Variable
        {
            get { return variableModel; }
            set { variableModel = value; }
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
            // Uses the model's Name unchanged, so a variable named total yields $script.total.
            return "$script." + variableModel.Name;
        }

        private VariableModel variableModel;
    }
}
