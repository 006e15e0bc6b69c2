/*
 * Models the simple group block. It fixes the component name, tooltip and help id, and turns off
 * the new-dialog configuration. Initialize adds a GroupType field set to "simple" after the base
 * fields.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class SimpleGroupComponentModel : GroupComponentModel
    {
        public static readonly string GroupTypeSimple = "simple";

        public SimpleGroupComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "SubprocedureComponent.simple")
        {
        }

        public override string Tooltip
        {
            get
            {
                return ScriptStrings.SimpleGroupTooltip;
            }
            // The setter passes through to the base, but the getter ignores the stored value and
            // always returns the resource string.
            set
            {
                base.Tooltip = value;
            }
        }

        public override bool SupportsNewDialogConfiguration
        {
            get
            {
                return false;
            }
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.basic.grouping";
            }
        }
        protected override void Initialize()
        {
            base.Initialize();
            // Runs after base.Initialize, so GroupType is added on top of the base fields.
            AddField(new StringField(GroupType, GroupTypeSimple));
        }
    }
}
