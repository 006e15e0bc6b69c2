/*
 * Models the GC component: it has no property configurator and no new-item dialog, uses the
 * standard input and output constraints from ComponentModelUtil, and supplies a fixed tooltip and
 * help id. Tooltip values assigned through the setter only reach the base and are not returned by
 * the getter.
 */
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class GCComponentModel : ComponentModel {
        public GCComponentModel(DesignerContext context, ScriptContent script, string id) : base(context, script, id) { }

        public override bool SupportsPropertyConfigurator {
            get {
                return false;
            }
        }
        public override bool SupportsNewDialogConfiguration {
            get {
                return false;
            }
        }

        protected override void Setup(ScriptContent script) {
            base.Setup(script);

            InputValueConstraints = ComponentModelUtil.StandardInputConstraints;
            OutputValueConstraints = ComponentModelUtil.StandardOutputConstraints;
        }

        public override string Tooltip {
            get {
                return ScriptStrings.GCComponentTooltip;
            }

            set {
                base.Tooltip = value;
            }
        }
        public override string HelpContentId {
            get { return "adapter.basic.gc"; }
        }
    }
}
