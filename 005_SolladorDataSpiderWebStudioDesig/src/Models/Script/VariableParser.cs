/*
 * Splits a text into plain character runs and variable names written as a symbol followed by a
 * name in braces, such as ${name} with the script symbol or %{name} with the environment symbol.
 * Each name and run is reported in order to a Handler. Parse reads the value line by line and
 * calls Ln between lines, Characters for literal text, Variable for each name, and End once at the
 * end. Doubled symbols before a brace act as escapes, and empty braces pass through as text. A
 * malformed reference throws InvalidVariableNameException, possibly after the handler has already
 * received earlier callbacks.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class VariableParser {

        public const char SymbolScript = '$';

        public const char SymbolEnv = '%';

        readonly string value;

        readonly char symbol; // $ or %

        public VariableParser(string value, char symbol) {
            this.value = value;
            this.symbol = symbol;
        }

        /// <summary>
        /// Offset marks the first character of the line not yet passed to the handler. Each branch
        /// either flushes text and moves offset forward, or leaves offset in place so the text is
        /// flushed later as plain characters.
        /// </summary>
        public void Parse(Handler handler) {
            var reader = new System.IO.StringReader(value);
            var first = true;
            // ReadLine removes line terminators, so Ln marks each break between lines and none
            // follows the last line. A reference therefore cannot span lines, and an empty value
            // produces only End.
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
                if (first) {
                    first = false;
                }
                else {
                    handler.Ln();
                }
                var chars = line.ToCharArray();
                var length = chars.Length;
                var offset = 0;
                for (var i = 0; i < length; i++) {
                    if (chars[i] != symbol)
                        continue;
                    // Marked counts the extra symbols right after the first one; for "$$${" it
                    // reaches 2.
                    var start = i;
                    int marked = 0;
                    i++;
                    for (; i < length; i++) {
                        if (chars[i] == symbol)
                            marked++;
                        else if (chars[i] == '{') {
                            // Variable found
                            if (offset < start) {
                                handler.Characters(chars, offset, start - offset);
                                offset = start;
                            }
                            // An even total of symbols before the brace (odd marked) is an escape.
                            // Offset moves so that half of the symbols and the rest of the
                            // reference stay as plain text. For "$${x}", i is 2 and offset becomes
                            // 1, so the handler later receives "${x}" as characters.
                            if (marked % 2 == 1) {
                                // Literal symbol handling
                                offset = i - (marked / 2) - 1;
                                break;
                            }
                            // An odd total of symbols starts a variable, and each preceding pair
                            // gives one literal symbol. For "$$${x}", one "$" is emitted from the
                            // start of the line, followed by Variable("x").
                            if (marked > 0) {
                                handler.Characters(chars, offset, marked / 2);
                            }
                            // The name runs from just after the opening brace up to the next
                            // closing brace; closed stays true until that brace is found.
                            offset = i + 1;
                            var closed = true;
                            for (i++; i < length; i++) {
                                switch (chars[i]) {
                                    case '{':
                                        throw new InvalidVariableNameException(new String(chars, offset, i - offset + 1));
                                    case '}': {
                                            // Empty braces are not a variable: the symbol and both
                                            // braces, for example "${}", are passed through as
                                            // text.
                                            if (i == offset) {
                                                // Anonymous substitution
                                                handler.Characters(chars, offset - 2, 3);
                                            }
                                            else {
                                                handler.Variable(new String(chars, offset, i - offset));
                                            }
                                            offset = i + 1;
                                            closed = false;
                                            break;
                                        }
                                    case '|':
                                    default: {
                                            // A symbol inside the name, like a nested opening
                                            // brace, makes the name invalid. The exception text
                                            // runs from the start of the name through the
                                            // offending character.
                                            if (chars[i] == symbol)
                                                throw new InvalidVariableNameException(new String(chars, offset, i - offset + 1));
                                            break;
                                        }
                                }
                                if (!closed)
                                    break;
                            }
                            // Reaching the end of the line without a closing brace throws, with
                            // the rest of the line starting at the symbol before the brace.
                            if (closed)
                                throw new InvalidVariableNameException(new String(chars, offset - 2, (length - offset + 2)));
                            else
                                break;
                        }
                        else {
                            // Not variable
                            break;
                        }
                    }
                }
                // The rest of the line after the last handled reference is flushed here. Symbols
                // not followed by a brace stay part of this text, so "$a" passes through
                // unchanged.
                if (offset < length) {
                    handler.Characters(chars, offset, length - offset);
                }
            }
            handler.End();
        }

        /// <summary>
        /// Implements every Handler callback as a no-op, so a subclass overrides only the callbacks
        /// it needs.
        /// </summary>
        public class HandlerAdapter : Handler {

            public virtual void Characters(char[] chars, int offset, int length) {
            }

            public virtual void Ln() {
            }

            public virtual void Variable(string name) {
            }

            public virtual void End() {
            }

        }

        /// <summary>
        /// Characters receives the line's character array with an offset and length instead of a
        /// string, and Variable receives the name without the symbol or braces.
        /// </summary>
        public interface Handler {

            void Characters(char[] chars, int offset, int length);

            void Ln();

            void Variable(string name);

            void End();

        }

    }
}
