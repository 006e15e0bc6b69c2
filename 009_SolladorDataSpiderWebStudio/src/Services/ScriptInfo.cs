/*
 * Holds a script's name, version and modified value. The private constructor means a ScriptInfo
 * can only be filled through the nested builder. Create returns a builder whose chained setters
 * write directly into one ScriptInfo, and Info returns that same instance, so setter calls made
 * after reading Info still change it.
 */
namespace Sollador.DataSpider.WebStudio.Services {
    public class ScriptInfo {
        private string name;
        private string version;
        private long modified;

        private ScriptInfo() {
        }

        public string Name {
            get { return name; }
        }

        public string Version {
            get { return version; }
        }

        public long Modified {
            get { return modified; }
        }

        public class ScriptInfoBuilder {
            private readonly ScriptInfo scriptInfo;

            public ScriptInfoBuilder() {
                scriptInfo = new ScriptInfo();
            }

            public ScriptInfoBuilder Name(string name) {
                scriptInfo.name = name;
                return this;
            }

            public ScriptInfoBuilder Version(string version) {
                scriptInfo.version = version;
                return this;
            }

            /// <summary>
            /// Uses long.Parse, so null text throws ArgumentNullException, and non-numeric or
            /// out-of-range text throws before the field is changed.
            /// </summary>
            public ScriptInfoBuilder Modified(string modified) {
                scriptInfo.modified = long.Parse(modified);
                return this;
            }

            public ScriptInfo Info {
                get { return scriptInfo; }
            }
        }

        public static ScriptInfoBuilder Create() {
            return new ScriptInfoBuilder();
        }
    }
}
