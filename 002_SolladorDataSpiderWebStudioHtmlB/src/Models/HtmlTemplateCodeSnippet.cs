/*
 * Returns a fixed HTML skeleton chosen by the HTML version given at construction. Nothing else
 * needs configuring, so RequireSetting is always false and GenerateCode simply maps the version to
 * one of two constant strings.
 */
using System;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// HTML テンプレートを生成するコード スニペットです。
    /// </summary>
    public class HtmlTemplateCodeSnippet : ICodeSnippet
    {
        /// <summary>
        /// Skeleton with the HTML 4.01 Transitional doctype; the title and body hold only
        /// placeholder comments for the user to replace.
        /// </summary>
        private static readonly string Html4Template =
@"<!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.01 Transitional//EN"" ""http://www.w3.org/TR/html4/loose.dtd"">
<html>
<head>
<title><!-- ここにタイトルを入れてください --></title>
</head>
<body>

<!-- ここにコンテンツを入れてください -->

</body>
</html>";

        /// <summary>
        /// HTML5 skeleton that declares Japanese as the page language and UTF-8 as the encoding.
        /// </summary>
        private static readonly string Html5Template =
@"<!DOCTYPE html>
<html lang=""ja"">
<meta charset=""UTF-8"">
<head>
<title><!-- ここにタイトルを入れてください --></title>
</head>
<body>

<!-- ここにコンテンツを入れてください -->

</body>
</html>";
        private HtmlVersion version;
        
        /// <summary>
        /// <see cref="HtmlTemplateCodeSnippet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="version">HTML のバージョン。</param>
        public HtmlTemplateCodeSnippet(HtmlVersion version)
        {
            this.version = version;
        }

        /// <summary>
        /// 常に偽を返します。
        /// </summary>
        public bool RequireSetting
        {
            get { return false; }
        }

        /// <summary>
        /// バージョンに応じた HTML テンプレートを生成します。
        /// </summary>
        /// <returns>HTML テンプレート。</returns>
        public string GenerateCode()
        {
            if( RequireSetting ) {
                throw new InvalidOperationException("code snippet requires settings.");
            }
            // Only Html4 and Html5 have a template; any other version, such as XHtml, yields an
            // empty string rather than an error.
            switch (version) {
                case HtmlVersion.Html4:
                    return Html4Template;
                case HtmlVersion.Html5:
                    return Html5Template;
                default:
                    return "";
            }
        }
    }
}
