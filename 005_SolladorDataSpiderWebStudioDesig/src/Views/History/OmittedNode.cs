/*
 * A history tree node that stands in for entries not shown one by one. Callers raise its counter
 * with IncrementOmittedLogCount, and UpdateName formats that count into Name through a resource
 * string, which raises a Name property-changed notification. It has an empty icon URI, a null base
 * label and a fixed percent of "0".
 */
using Sollador.DataSpider.WebStudio.Resources.Designer.History;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
    public class OmittedNode : HistoryTreeNode
    {
        string name;
        int omittedNodeCount;

        public override string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public override string IconUri
        {
            get { return ""; }
        }

        public override string BaseLabel
        {
            get { return null; }
        }

        public override string Percent
        {
            get { return "0"; }
        }

        public int OmittedNodeCount
        {
            get { return omittedNodeCount; }
        }

        public OmittedNode(long startTime, HistoryTreeNode parentNode) : base(startTime, parentNode)
        {
        }

        public override void UpdateName()
        {
            Name = string.Format(HistoryStrings.OmittedNodeLogMessage, omittedNodeCount);
        }

        /// <summary>
        /// Only bumps the counter. Name stays stale until UpdateName is called again.
        /// </summary>
        public void IncrementOmittedLogCount()
        {
            ++omittedNodeCount;
        }
    }
}
