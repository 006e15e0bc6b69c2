/*
 * Checks how VariableParser reports text to its handler as literals, line breaks and variable
 * references for the script and environment symbols, and how it rejects a reference that is left
 * open or nested.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Xunit;

namespace WebStudio.Tests.Designer
{
    public class VariableParserTests
    {
        /// <summary>
        /// Records each callback as a line of text, quoting literals, so the expected lists read in
        /// call order.
        /// </summary>
        private class Recorder : VariableParser.Handler
        {
            public readonly List<string> Parts = new List<string>();
            public void Characters(char[] chars, int offset, int length) { Parts.Add("'" + new string(chars, offset, length) + "'"); }
            public void Ln() { Parts.Add("ln"); }
            public void Variable(string name) { Parts.Add("var " + name); }
            public void End() { Parts.Add("end"); }
        }

        /// <summary>
        /// Parsing uses the script symbol unless another is given.
        /// </summary>
        private static List<string> Parse(string value, char symbol = VariableParser.SymbolScript)
        {
            var recorder = new Recorder();
            new VariableParser(value, symbol).Parse(recorder);
            return recorder.Parts;
        }

        [Fact]
        public void TextIsSplitIntoLiteralsAndVariableReferences()
        {
            // a doubled symbol is one literal symbol, so "$${" is plain text and "$$${" a "$" then a reference
            Assert.Equal(new[] { "'a'", "var count", "'b'", "ln", "'${name}'", "'$'", "var name", "'${}'", "end" },
                Parse("a${count}b\n$${name}$$${name}${}"));
            // With the environment symbol only %{home} is a reference. The ${home} stays inside
            // one literal together with the text around it.
            Assert.Equal(new[] { "'x ${home} '", "var home", "end" }, Parse("x ${home} %{home}", VariableParser.SymbolEnv));
        }

        [Fact]
        public void AReferenceLeftOpenOrNestedIsRejectedWithItsText()
        {
            // An open reference is reported with its text from the symbol to the end, while a
            // nested one is reported with its name up to the inner brace, "a{".
            Assert.Equal("${count", Assert.Throws<InvalidVariableNameException>(() => Parse("a ${count")).Message);
            Assert.Equal("a{", Assert.Throws<InvalidVariableNameException>(() => Parse("${a{b}}")).Message);
            Assert.True(VariableUtil.IsVariableIncluded("to ${x}"));
            // This matches the parser: empty braces hold no variable.
            Assert.False(VariableUtil.IsVariableIncluded("to ${}"));
        }
    }
}
