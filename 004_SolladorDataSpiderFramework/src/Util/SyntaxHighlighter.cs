using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// A kind of text to colour in a rich text box: where it occurs in a paragraph's text, and its
    /// colour.
    /// </summary>
    public interface IHighlightPattern
    {
        Color Color { get; }

        IEnumerable<Match> Find(string text);
    }

    /// <summary>
    /// Colours every match of a regular expression.
    /// </summary>
    public class RegexHighlightPattern : IHighlightPattern
    {
        private readonly Regex regex;
        private readonly Color color;

        public RegexHighlightPattern(Regex regex, Color color)
        {
            this.regex = regex;
            this.color = color;
        }

        public Color Color
        {
            get { return color; }
        }

        public IEnumerable<Match> Find(string text)
        {
            foreach (Match match in regex.Matches(text))
            {
                if (match.Length > 0)
                {
                    yield return match;
                }
            }
        }
    }

    /// <summary>
    /// Colours the text of a rich text box by its patterns, again each time the text changes,
    /// until disposed. Later patterns win where matches overlap.
    /// </summary>
    public class SyntaxHighlighter : IDisposable
    {
        private readonly RichTextBox richTextBox;
        private readonly List<IHighlightPattern> patterns = new List<IHighlightPattern>();
        private bool refreshing;

        public SyntaxHighlighter(RichTextBox richTextBox)
        {
            this.richTextBox = richTextBox;
            richTextBox.TextChanged += OnTextChanged;
        }

        public void AddHilightPattern(IHighlightPattern pattern)
        {
            patterns.Add(pattern);
            Refresh();
        }

        /// <summary>
        /// Colours each paragraph afresh: its text goes back to the box's own colour, then every
        /// match takes its pattern's colour.
        /// </summary>
        public void Refresh()
        {
            // Colouring changes the document and so raises TextChanged itself.
            if (refreshing)
            {
                return;
            }
            refreshing = true;
            try
            {
                foreach (Block block in richTextBox.Document.Blocks)
                {
                    var paragraph = block as Paragraph;
                    if (paragraph == null)
                    {
                        continue;
                    }
                    new TextRange(paragraph.ContentStart, paragraph.ContentEnd)
                        .ApplyPropertyValue(TextElement.ForegroundProperty, richTextBox.Foreground);
                    string text = paragraph.BuildParagraphText();
                    foreach (IHighlightPattern pattern in patterns)
                    {
                        var brush = new SolidColorBrush(pattern.Color);
                        foreach (Match match in pattern.Find(text))
                        {
                            TextPointer start = GetPointer(paragraph, match.Index);
                            TextPointer end = GetPointer(paragraph, match.Index + match.Length);
                            if (start != null && end != null)
                            {
                                new TextRange(start, end).ApplyPropertyValue(TextElement.ForegroundProperty, brush);
                            }
                        }
                    }
                }
            }
            finally
            {
                refreshing = false;
            }
        }

        public void Dispose()
        {
            richTextBox.TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The position at the offset into the paragraph's run text, as BuildParagraphText counts it.
        /// </summary>
        private static TextPointer GetPointer(Paragraph paragraph, int offset)
        {
            int passed = 0;
            foreach (Run run in GetRuns(paragraph.Inlines))
            {
                int length = run.Text.Length;
                if (offset <= passed + length)
                {
                    return run.ContentStart.GetPositionAtOffset(offset - passed);
                }
                passed += length;
            }
            return null;
        }

        private static IEnumerable<Run> GetRuns(InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                if (inline is Run)
                {
                    yield return (Run)inline;
                }
                else if (inline is Span)
                {
                    foreach (Run run in GetRuns(((Span)inline).Inlines))
                    {
                        yield return run;
                    }
                }
            }
        }
    }
}
