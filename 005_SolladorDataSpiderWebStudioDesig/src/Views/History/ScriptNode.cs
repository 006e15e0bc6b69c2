/*
 * Root node of a script run's history tree. It is built with no parent, keeps the script model and
 * the debug flag, and picks its icon from that flag. UpdateName builds the label from the start
 * time, which is converted from Java-style time, and shows a running message until Finished is
 * true. Once finished, the label carries performance and percent, and every child node is renamed
 * as well. The node also hands out increasing serial numbers for log entries.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.History;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
    public class ScriptNode : HistoryTreeNode
    {
        /// <summary>
        /// Appended to the label as a parenthesized two-digit year, month, day, hour and minute.
        /// </summary>
        static readonly string DateFormat = "(yy/MM/dd HH:mm)";
        readonly ScriptModel scriptModel;
        readonly bool debugMode;
        int logSerialNumber;

        string name;

        /// <summary>
        /// Post-increment, so the first read returns 0, the next returns 1, and so on. Every read
        /// consumes a number.
        /// </summary>
        public int NextLogSerialNumber
        {
            get { return logSerialNumber++; }
        }

        public ScriptModel ScriptModel
        {
            get { return scriptModel; }
        }

        public bool DebugMode
        {
            get { return debugMode; }
        }

        public override string BaseLabel
        {
            // Falls back to an empty label when no script model was given.
            get { return ScriptModel == null ? "" : ScriptModel.Name; }
        }

        public override string IconUri
        {
            get { return DebugMode ? "/WebStudio.Designer;component/Images/Debug_small.png" : "/WebStudio.Designer;component/Images/History_small.png"; }
        }

        public override string Percent
        {
            get { return "100.0"; }
        }

        public override string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public ScriptNode(long startTime, ScriptModel scriptModel, bool debugMode) : base(startTime, null)
        {
            this.scriptModel = scriptModel;
            this.debugMode = debugMode;
        }

        public override void UpdateName()
        {
            var startDateTime = DateTimeUtil.FromJavaTime(StartTime);
            // Children are renamed only in the finished branch. While running, only this node's
            // own name changes.
            if (Finished)
            {
                // Percent is always "100.0" here, so the label reads as performance text, then
                // "(100.0%) - ", then the script name, then the formatted start time.
                Name = string.Format("{0}({1}%) - {2}{3}", GetPerformanceString(), Percent, BaseLabel, startDateTime.ToString(DateFormat));

                foreach (HistoryTreeNode child in Children)
                    child.UpdateName();
            }
            else
                Name = string.Format(HistoryStrings.ScriptNodeExecutingMessage, BaseLabel, startDateTime.ToString(DateFormat));
        }
    }
}
