/*
 * One logger: its name, type, owner and the properties sent with it to the loggingManager service.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Models.Logging {
    public class Logger {
        public string Name { get; set; }
        public LoggerType Type { get; set; }
        public string Owner { get; set; }
        public Property[] Properties { get; set; }
    }
}
