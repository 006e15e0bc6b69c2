/*
 * Closing half of a bracket pair. It has no name, comment, breakpoint, input memo link, property
 * constraints or configurators, and it is not serialized, removable or copyable on its own. Its
 * visibility, tooltip and help id are derived from StartModel. BracketComponentModel sets
 * StartModel when this object is assigned as its EndModel. Until then, the getters that read
 * StartModel or startModel cannot be used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class BracketEndModel : ComponentModel {

        public BracketEndModel(DesignerContext context, ScriptContent script)
            : this(context, script, null) {
        }

        public BracketEndModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id) {
            // Defaults to a single input; BranchComponentConfigurator sets this to true for branch
            // ends.
            SupportsMultipleInput = false;
        }

        public override bool SupportsName {
            get {
                return false;
            }
        }

        public override bool SupportsComment {
            get {
                return false;
            }
        }

        public override bool SupportsBreakpoint {
            get {
                return false;
            }
        }

        public override bool SupportsInputMemoLink {
            get {
                return false;
            }
        }

        public override bool HasPropertyConstraints {
            get {
                return false;
            }
        }

        public override bool IsSerializeTarget {
            get {
                return false;
            }
        }

        private BracketComponentModel startModel;

        public BracketComponentModel StartModel {
            get {
                return startModel;
            }

            set {
                startModel = value;
            }
        }

        public void UpdateVisibility() {
            // Pushes the derived visibility into the base storage; called by the start component
            // whenever its visibility or expansion changes.
            base.IsVisible = IsVisible;
        }

        /// <summary>
        /// Visible only while the start is both visible and expanded. The setter ignores its
        /// argument and stores the derived value, so assigning true while the start is collapsed
        /// stores false.
        /// </summary>
        public override bool IsVisible {
            get {
                return StartModel.IsVisible && StartModel.IsExpanded;
            }
            set {
                base.IsVisible = IsVisible;
            }
        }

        public override bool IsRemovable {
            get {
                return false;
            }
        }

        public override bool IsCopyable {
            get {
                return false;
            }
        }

        public override bool SupportsNewDialogConfiguration {
            get {
                return false;
            }
        }

        public override bool SupportsPropertyConfigurator {
            get {
                return false;
            }
        }

        public override bool SupportsMultipleInput { get; set; }

        public override string Tooltip {
            get {
                // Appends a resource suffix to the start component's tooltip; the setter still
                // stores a value in the base, but this getter never reads it.
                return StartModel.Tooltip + ScriptStrings.BracketTooltipEnd;
            }
            set {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId {
            get {
                return startModel.HelpContentId;
            }
        }

    }
}
