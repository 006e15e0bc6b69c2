/*
 * Log retention and archive settings exchanged with the loggingManager service, with the periods
 * as whole numbers and the flags as booleans.
 */
namespace Sollador.DataSpider.WebStudio.Models.Logging {
    public class DSLogConfig {
        public int LogRetentionPeriod { get; set; }
        public bool IsLogDeleteEnabled { get; set; }
        public int ArchiveRetentionPeriod { get; set; }
        public bool IsLogArchiveEnabled { get; set; }
    }
}
