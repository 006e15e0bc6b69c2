/*
 * Pairs a variable name with its IoType; both are set once in the constructor and are read-only
 * afterwards.
 */
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Services {
    public class VariableInfo {
        private readonly string name;
        private readonly IoType type;

        public VariableInfo(string name, IoType type) {
            this.name = name;
            this.type = type;
        }

        public string Name {
            get { return name; }
        }

        public IoType Type {
            get { return type; }
        }
    }
}
