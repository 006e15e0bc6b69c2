using System;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    ///　条件文を表現するコードスニペットクラスです。
    /// </summary>
    /// <remarks>
    /// このクラスは以下のような条件文を生成するコードスニペットを提供します。
    /// 現状は、条件文の挿入場所指定は選択テキストによるサラウンドしか行えません。
    /// #if ($component.LoadValue.getChild("facility").getText() == "0" )
    ///
    /// #end
    /// </remarks>
    public class ConditionCodeSnippet : ICodeSnippet
    {
        private static readonly string Template =
@"
#if( {0} )
{1}
#elseif( {0} )

#else

#end
";
        private ICodeSnippet nestedCodeSnippet;
        
        /// <summary>
        /// <see cref="ConditionCodeSnippet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ConditionCodeSnippet(ICodeSnippet nestedCodeSnippet = null)
        {
            this.nestedCodeSnippet = nestedCodeSnippet;
            this.SurroundedText = "";
        }


        public ICodeSnippet NestedCodeSnippet
        {
            get { return nestedCodeSnippet; }
            set { nestedCodeSnippet = value; }
        }

        public string SurroundedText { get; set; }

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
            return string.Format(Template, nestedCodeSnippet.GenerateCode(), SurroundedText);
        }
        



        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            get { return nestedCodeSnippet == null; }
        }
    }
}
