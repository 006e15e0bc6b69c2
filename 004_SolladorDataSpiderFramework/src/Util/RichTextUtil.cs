/*
 * Extracts plain text from rich text content. A paragraph's text joins all its Run texts and
 * recurses into Spans. A RichTextBox's text joins its paragraphs with line breaks.
 */
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sollador.DataSpider.Framework.Util
{
    public static class RichTextUtil
    {
        public static string BuildParagraphText(this Paragraph paragraph)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Inline inline in paragraph.Inlines)
            {
                BuildInlineText(inline, builder);
            }
            return builder.ToString();
        }

        private static void BuildInlineText(Inline inline, StringBuilder builder)
        {
            // Only Run and Span contribute. Bold, Italic, Underline and Hyperlink derive from Span
            // and are included, while LineBreak and InlineUIContainer add nothing.
            if (inline is Run)
            {
                builder.Append(((Run) inline).Text);
            }
            else if (inline is Span) 
            {
                foreach (Inline subInline in ((Span)inline).Inlines) {
                    BuildInlineText(subInline, builder);
                }
            }
        }

        public static string BuildPlainText(this RichTextBox richTextBox)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < richTextBox.Blocks.Count; i++)
            {
                // The cast requires each block to be a Paragraph; any other block type throws
                // InvalidCastException.
                Paragraph paragraph = (Paragraph) richTextBox.Blocks[i];
                // The last paragraph gets no line break, so paragraphs "a" and "b" give "a", a
                // newline, then "b", with no trailing newline.
                if (i == richTextBox.Blocks.Count - 1)
                {
                    builder.Append(paragraph.BuildParagraphText());
                }
                else
                {
                    builder.AppendLine(paragraph.BuildParagraphText());
                }
            }
            return builder.ToString();
        }
    }
}
