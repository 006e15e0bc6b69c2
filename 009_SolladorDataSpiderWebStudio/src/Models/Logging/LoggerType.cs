/*
 * A kind of logger, identified by a name and label fixed at construction. Description and BaseName
 * stay settable, and LoggingManager fills them when a response supplies them and they are still
 * null.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Logging {
    public class LoggerType {
        private readonly String name;
        private readonly String label;

        public LoggerType(String name, String label) {
            this.name = name;
            this.label = label;
        }

        public String Name {
            get { return name; }
        }

        public String Label {
            get { return label; }
        }

        public String Description { get; set; }
        public String BaseName { get; set; }
    }
}
