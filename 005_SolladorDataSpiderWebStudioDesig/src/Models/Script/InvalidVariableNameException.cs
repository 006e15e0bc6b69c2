/*
 * Exception whose message is the offending variable name.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class InvalidVariableNameException : Exception {
        public InvalidVariableNameException(string name) : base(name) { }
    }
}
