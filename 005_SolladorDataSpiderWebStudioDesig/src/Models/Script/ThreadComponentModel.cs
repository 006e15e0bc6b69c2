/*
 * Models the concurrent block. It allows several outgoing flows, has no new-dialog configuration,
 * and returns a fixed tooltip and help id. It finds its outgoing ConcurrentFlow relations by
 * searching the script's relations.
 */
using System.Linq;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ThreadComponentModel : BracketComponentModel
    {
        public ThreadComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "ConcurrentComponent")
        {
        }

		/// <summary>
		/// Scans every relation of the script each time it is read, keeping those from this ID with
		/// type ConcurrentFlow. With no script it returns an empty array, not null.
		/// </summary>
		public RelationModel[] ThreadFlows
        {
            get
            {
                if (Script == null)
                    return new RelationModel[0];

                return Script.Relations.Children.Where(
                        relation => relation.FromID == ID &&
                                    relation.RelationType == RelationType.ConcurrentFlow).ToArray();
            }
        }

		public override bool SupportsNewDialogConfiguration
        {
            get
            {
                return false;
            }
        }

		public override bool SupportsMultipleOutput
        {
            get
            {
                return true;
            }
        }

        public override string Tooltip
        {
            get
            {
                return ScriptStrings.ThreadComponentTooltip;
            }
            set
            {
                base.Tooltip = value;
            }
        }

		public override string HelpContentId
        {
            get
            {
                return "adapter.basic.thread";
            }
        }
    }
}
