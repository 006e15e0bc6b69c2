/*
 * Data holders for server migration. ExportArgs lists, by name, the users, groups, services,
 * projects and the other item kinds to export, and adds a trigger-status option and a flag for
 * exporting the latest project. ImportArgs names the file to import together with its
 * trigger-status and project-merge options. MigrationMessages gathers informational messages and
 * errors in two separate lists that are filled only through AddMessage and AddError.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Models.ServerMigration
{
    public class ExportArgs
    {
        public string[] Users { get; set; }
        public string[] Groups { get; set; }
        public string[] Services { get; set; }
        public string[] GlobalResources { get; set; }
        public string[] EnvironmentVariables { get; set; }
        public string[] Triggers { get; set; }
        public string[] Calendars { get; set; }
        public string[] Projects { get; set; }
        public string[] Loggers { get; set; }
        public string[] MountPoints { get; set; }
        public string[] GlobalSchemas { get; set; }
        public TriggerStatusOption TriggerStatusOption { get; set; }
        public bool ExportsLatestProject { get; set; }
    }

    public class ImportArgs
    {
        public FileInfo ImportFile { get; set; }
        public TriggerStatusOption TriggerStatusOption { get; set; }
        public bool MergesProject { get; set; }
    }

    public class MigrationMessages
    {
        public MigrationMessages()
        {
        }

        /// <summary>
        /// Both lists start empty and only grow, since nothing here removes entries.
        /// </summary>
        private readonly List<string> messageList = new List<string>();
        private readonly List<string> errorList = new List<string>();

        public string[] Messages
        {
            // Returns a snapshot copy, so messages added later do not appear in an array already
            // returned.
            get { return messageList.ToArray(); }
        }

        public string[] Errors
        {
            // Also a snapshot; an empty array means that no error was added.
            get { return errorList.ToArray(); }
        }

        public void AddMessage(string message)
        {
            messageList.Add(message);
        }

        public void AddError(string error)
        {
            errorList.Add(error);
        }
    }
}
