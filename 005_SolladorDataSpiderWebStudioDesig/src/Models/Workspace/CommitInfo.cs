/*
 * Holds a commit's label and comment, set once by the constructor and exposed through read-only
 * properties; null values are kept as given.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    public class CommitInfo
    {
        private string label;
        private string comment;

        public CommitInfo(string label, string comment)
        {
            this.label = label;
            this.comment = comment;
        }

        public string Label
        {
            get { return label; }
        }

        public string Comment
        {
            get { return comment; }
        }
    }
}
