/*
 * Read-only view of a license restriction, built through the nested RestrictionBuilder. Init
 * creates the builder with a new instance, each builder call sets one string field and returns the
 * builder, and the Restriction property returns the built object. Values such as the start and end
 * dates are kept as unparsed strings.
 */
namespace Sollador.DataSpider.WebStudio.Models.License {
    public class Restriction {
        /// <summary>
        /// The builder writes into the same instance it hands out. Builder calls made after reading
        /// Restriction still change the object already obtained.
        /// </summary>
        public class RestrictionBuilder {
            private readonly Restriction restriction;

            public RestrictionBuilder() {
                restriction = new Restriction();
            }

            public RestrictionBuilder StartDate(string startDate) {
                restriction.startDate = startDate;
                return this;
            }

            public RestrictionBuilder EndDate(string endDate) {
                restriction.endDate = endDate;
                return this;
            }

            public RestrictionBuilder Client(string client) {
                restriction.client = client;
                return this;
            }

            public RestrictionBuilder Cpu(string cpu) {
                restriction.cpu = cpu;
                return this;
            }

            public RestrictionBuilder Resource(string resource) {
                restriction.resource = resource;
                return this;
            }

            public Restriction Restriction {
                get { return restriction; }
            }

        }

        private string startDate;
        private string endDate;
        private string client;
        private string cpu;
        private string resource;

        /// <summary>
        /// Private, so the builder is the only way to create and fill an instance.
        /// </summary>
        private Restriction() {
        }

        public static RestrictionBuilder Init() {
            return new RestrictionBuilder();
        }

        public string StartDate {
            get { return startDate; }
        }

        public string EndDate {
            get { return endDate; }
        }

        public string Client {
            get { return client; }
        }

        public string Cpu {
            get { return cpu; }
        }

        public string Resource {
            get { return resource; }
        }

    }
}
