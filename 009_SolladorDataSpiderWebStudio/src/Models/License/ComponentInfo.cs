/*
 * Read-only record of one licensed component, filled through a nested builder. Init returns a
 * ComponentInfoBuilder holding a new instance. Each builder method writes one private field
 * directly and returns the builder for chaining, and Info hands back that same instance. Fields
 * left unset stay null.
 */
namespace Sollador.DataSpider.WebStudio.Models.License {
    public class ComponentInfo {
        /// <summary>
        /// Shares its single ComponentInfo with whoever reads Info. Calling a builder method after
        /// reading Info still changes the object already handed out.
        /// </summary>
        public class ComponentInfoBuilder {
            private readonly ComponentInfo info;

            public ComponentInfoBuilder() {
                info = new ComponentInfo();
            }

            public ComponentInfoBuilder Name(string name) {
                info.name = name;
                return this;
            }

            public ComponentInfoBuilder Type(string type) {
                info.type = type;
                return this;
            }

            public ComponentInfoBuilder Version(string version) {
                info.version = version;
                return this;
            }

            public ComponentInfoBuilder Licensor(Licensor licensor) {
                info.licensor = licensor;
                return this;
            }

            public ComponentInfoBuilder Licensee(Licensee licensee) {
                info.licensee = licensee;
                return this;
            }

            public ComponentInfoBuilder Restriction(Restriction restriction) {
                info.restriction = restriction;
                return this;
            }

            public ComponentInfoBuilder Operations(Operations operations) {
                info.operations = operations;
                return this;
            }

            public ComponentInfo Info {
                get { return info; }
            }

        }

        private string name;
        private string type;
        private string version;
        private Licensor licensor;
        private Licensee licensee;
        private Restriction restriction;
        private Operations operations;

        /// <summary>
        /// Private, so instances come only from Init and the builder.
        /// </summary>
        private ComponentInfo() {
        }

        public static ComponentInfoBuilder Init() {
            return new ComponentInfoBuilder();
        }

        public string Name {
            get { return name; }
        }

        public string Type {
            get { return type; }
        }

        public string Version {
            get { return version; }
        }

        /// <summary>
        /// Licensor and Licensee are stored as their concrete classes but exposed through
        /// ILicenseParty.
        /// </summary>
        public ILicenseParty Licensor {
            get { return licensor; }
        }

        public ILicenseParty Licensee {
            get { return licensee; }
        }

        public Restriction Restriction {
            get { return restriction; }
        }

        public Operations Operations {
            get { return operations; }
        }
    }


}
