/*
 * TerminalComponentModel is the base for components with no outgoing process flow. They also take
 * no new dialog configuration, need no name and take no breakpoint. BreakComponentModel
 * additionally drops the name, property configurator and comment. It fixes its component name,
 * tooltip and help id to constant strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class TerminalComponentModel : ComponentModel {
        public TerminalComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id) {
        }

        public override bool SupportsOutputProcessFlow {
            get {
                return false;
            }
        }

        public override bool SupportsNewDialogConfiguration {
            get {
                return false;
            }
        }

        public override bool IsNameRequired {
            get {
                return false;
            }
        }

        public override bool SupportsBreakpoint {
            get {
                return false;
            }
        }
    }

    public class BreakComponentModel : TerminalComponentModel {
        public BreakComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id) {
        }

        /// <summary>
        /// A fixed value rather than a stored one, so every break component reports the same
        /// component name.
        /// </summary>
        public override string ComponentName {
            get {
                return "BreakComponent";
            }
        }

        public override bool SupportsName {
            get {
                return false;
            }
        }

        public override bool SupportsPropertyConfigurator {
            get {
                return false;
            }
        }

        public override bool SupportsComment {
            get {
                return false;
            }
        }

        public override string Tooltip {
            get {
                // The tooltip is always "break"; the setter still writes to the base, but this
                // getter ignores the stored value.
                return "break";
            }
            set {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId {
            get {
                return "adapter.basic.break";
            }
        }

    }
}
