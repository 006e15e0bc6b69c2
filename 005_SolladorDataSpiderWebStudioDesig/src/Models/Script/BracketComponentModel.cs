/*
 * Pairs a bracket start component with a BracketEndModel so the pair encloses the components that
 * lie between them in the script graph. Assigning EndModel wires the pair together. It points the
 * end back at this start, removes either half when the other is removed from the script, copies
 * the end's location into the endPointX/endPointY fields and builds a BracketLink relation.
 * Handlers installed in Setup react to this component's own fields. Expanding or collapsing shows
 * or hides the enclosed components and shifts everything after the end. Moving a collapsed start
 * drags the enclosed components and the end with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public abstract class BracketComponentModel : ComponentModel {
        /// <summary>
        /// Field keys added in Initialize; endPointX/endPointY hold a copy of the end model's
        /// location, kept current by the end's location handlers.
        /// </summary>
        public static readonly string KeyEndPointX = "endPointX";
        public static readonly string KeyEndPointY = "endPointY";
        public static readonly string KeyEndLineSourceComps = "endLineSourceComps";

        /// <summary>
        /// Offsets that BranchComponentModel.CreateCondition passes to
        /// ComponentModelUtil.GetIconLocation: a new control logic icon is placed from (X + 64, Y +
        /// 32), with a horizontal interval of 0 and a vertical interval of 32.
        /// </summary>
        public static readonly double KeyLogicDefaultPositionX = 64;
        public static readonly double KeyLogicDefaultPositionY = 32;
        public static readonly double KeyLogicHorizontalInterval = 0;
        public static readonly double KeyLogicVerticalInterval = 32;

        public BracketComponentModel(DesignerContext context, ScriptContent script, string id, string componentName)
            : base(context, script, id) {
            Assert.NotNullNorBlank(componentName, "ComponentName");
            this.ComponentName = componentName;
        }

        /// <summary>
        /// The end model comes first, then the control logic models; if EndModel was never
        /// assigned, the first entry is null.
        /// </summary>
        public override ComponentModel[] RelatedComponents {
            get {
                var list = new List<ComponentModel>();
                list.Add(EndModel);
                list.AddRange(ControlLogicModels);
                return list.ToArray();
            }
        }

        public IField[] ExtensionAttributes { get; set; }

        private RelationModel bracketLink;

        public RelationModel BracketLink {
            get {
                return bracketLink;
            }
        }

        private BracketEndModel endModel;

        public BracketEndModel EndModel {
            get {
                return endModel;
            }

            // The old end's handlers are detached before the new end is wired, so one end never
            // drives this bracket twice; SetupEndModel dereferences value at once, so null cannot
            // be assigned.
            set {
                if (endModel != null) {
                    CleanupEndModel(endModel);
                }

                SetupEndModel(value);
            }
        }

        /// <summary>
        /// The base bracket has no control logic models; BranchComponentModel returns its
        /// conditions here.
        /// </summary>
        public virtual ControlLogicModel[] ControlLogicModels {
            get {
                return new ControlLogicModel[] { };
            }
        }

        /// <summary>
        /// Casts the stored field value to int; this reads a field that exists only after
        /// Initialize has added it.
        /// </summary>
        public int EndPointX {
            get {
                return (int)Fields[KeyEndPointX].Value;
            }

            set {
                Fields[KeyEndPointX].Value = value;
            }
        }

        public int EndPointY {
            get {
                return (int)Fields[KeyEndPointY].Value;
            }

            set {
                Fields[KeyEndPointY].Value = value;
            }
        }


        public Uri EndIconImageUri {
            get;
            set;
        }


        public override bool SupportsPropertyConfigurator {
            get {
                return false;
            }
        }

        public override bool SupportsExpansion {
            get {
                return true;
            }
        }

        protected override void Initialize() {
            base.Initialize();

            // Both end-point fields start at 0 and the source-component list starts empty until an
            // end model is assigned or a saved value is loaded.
            AddField(new IntField(KeyEndPointX, 0));
            AddField(new IntField(KeyEndPointY, 0));
            AddField(new StringListField(KeyEndLineSourceComps));
        }

        protected override void Setup(ScriptContent script) {
            base.Setup(script);

            // Each location handler works from the change delta: moving X from 100 to 130 calls
            // MoveRelatedComponentLocations(30, 0).
            Fields[KeyExpanded].FieldValueChanged += (s, a) => {
                UpdateRelatedComponents();
            };
            Fields[KeyVisible].FieldValueChanged += (s, a) => {
                UpdateRelatedComponentVisibilities();
            };
            Fields[KeyLocationX].FieldValueChanged += (s, a) => {
                MoveRelatedComponentLocations((int)a.NewValue - (int)a.OldValue, 0);
            };
            Fields[KeyLocationY].FieldValueChanged += (s, a) => {
                MoveRelatedComponentLocations(0, (int)a.NewValue - (int)a.OldValue);
            };
        }

        /// <summary>
        /// Passes the update to each enclosed component, skipping any that IsInifiniteCirculation
        /// reports as circulating back to this bracket.
        /// </summary>
        public override void NotifyConnectionPointUpdated() {
            foreach (var component in ComponentModelUtil.GetComponentsBetween(this, EndModel)) {
                if (!ComponentModelUtil.IsInifiniteCirculation(this, component)) {
                    component.NotifyConnectionPointUpdated();
                }
            }
        }

        private void CleanupEndModel(BracketEndModel endModel) {
            Script.Components.ChildModelRemoved -= Components_ChildModelRemoved;
            endModel.Fields[KeyLocationX].FieldValueChanged -= BracketComponentModel_LocationXValueChanged;
            endModel.Fields[KeyLocationY].FieldValueChanged -= BracketComponentModel_LocationYValueChanged;

            this.endModel = null;
        }

        /// <summary>
        /// StartModel is set before UpdateVisibility because the end's IsVisible getter reads
        /// StartModel.IsVisible and StartModel.IsExpanded.
        /// </summary>
        private void SetupEndModel(BracketEndModel endModel) {
            this.endModel = endModel;
            endModel.StartModel = this;
            endModel.UpdateVisibility();

            Script.Components.ChildModelRemoved += Components_ChildModelRemoved;

            endModel.Fields[KeyLocationX].FieldValueChanged += BracketComponentModel_LocationXValueChanged;
            endModel.Fields[KeyLocationY].FieldValueChanged += BracketComponentModel_LocationYValueChanged;


            // A new BracketLink relation from this ID to the end's ID replaces any earlier one
            // each time an end model is assigned.
            bracketLink = new RelationModel(DesignerContext, Script, RelationType.BracketLink);
            bracketLink.FromID = ID;
            bracketLink.ToID = endModel.ID;

            EndIconImageUri = endModel.IconUri;
        }

        public override void OnRemoving(ScriptContent parentScript) {
            // Forces the bracket expanded before base removal runs, so that it is open at the time
            // it is removed.
            IsExpanded = true;
            base.OnRemoving(parentScript);
        }

        private void Components_ChildModelRemoved(object sender, ContainerModelEventArgs<ComponentModel> e) {
            // Removing either half of the pair from the script also removes the other half.
            if (e.Target == EndModel) {
                Script.Components.Remove(this);
            } else if (e.Target == this) {
                Script.Components.Remove(EndModel);
            }
        }

        void BracketComponentModel_LocationXValueChanged(IField field, FieldValueChangedEventArgs args) {
            // Skips the write when EndPointX already holds the end's new X, then copies the value.
            if (Fields[KeyEndPointX].Value == args.NewValue) {
                return;
            }

            Fields[KeyEndPointX].Value = args.NewValue;
        }

        void BracketComponentModel_LocationYValueChanged(IField field, FieldValueChangedEventArgs args) {
            if (Fields[KeyEndPointY].Value == args.NewValue) {
                return;
            }

            Fields[KeyEndPointY].Value = args.NewValue;
        }

        /// <summary>
        /// Only a collapsed bracket carries its contents along.
        /// Script.IsLocationSynchronizationEnabled serves as a guard: it is turned off while the
        /// enclosed components move, and a handler that finds it already off returns at once. A
        /// bracket nested inside one being moved therefore does not move its contents a second
        /// time. The end moves after the guard is restored, so its own location handlers run
        /// normally. For example, a start moved by +30 in X adds 30 to each enclosed component's X
        /// and then to the end's X, which updates EndPointX.
        /// </summary>
        private void MoveRelatedComponentLocations(double xDiff, double yDiff) {
            if (IsExpanded) {
                return;
            }

            if (Script != null) {
                if (!Script.IsLocationSynchronizationEnabled) {
                    return;
                }

                Script.IsLocationSynchronizationEnabled = false;
            }

            foreach (var component in ComponentModelUtil.GetAllComponentsBetween(this, EndModel)) {
                component.X += xDiff;
                component.Y += yDiff;
            }

            if (Script != null) {
                Script.IsLocationSynchronizationEnabled = true;
            }

            EndModel.X += xDiff;
            EndModel.Y += yDiff;
        }

        /// <summary>
        /// Components reachable before the start or after the end are collected as shared with the
        /// outside. Enclosed components not in that set take IsVisible &amp;&amp; IsExpanded and
        /// the shared ones keep their visibility. The exception is when every enclosed component is
        /// also shared: then all of them are set.
        /// </summary>
        private void UpdateRelatedComponentVisibilities() {
            EndModel.UpdateVisibility();

            var otherComponents = new List<ComponentModel>();

            foreach (var component in ComponentModelUtil.GetComponentsBefore(this)) {
                otherComponents.Add(component);
            }
            foreach (var component in ComponentModelUtil.GetComponentsAfter(EndModel)) {
                otherComponents.Add(component);
            }

            var includedComponents = ComponentModelUtil.GetComponentsBetween(this, EndModel);

            var foundAll = true;
            foreach (var component in includedComponents) {
                if (!otherComponents.Contains(component)) {
                    foundAll = false;
                    break;
                }
            }

            if (foundAll) {
                foreach (var component in includedComponents) {
                    component.IsVisible = IsVisible && IsExpanded;
                }
                return;
            }

            foreach (var component in includedComponents) {
                if (!otherComponents.Contains(component)) {
                    component.IsVisible = IsVisible && IsExpanded;
                }
            }
        }

        /// <summary>
        /// The end refreshes its connection points, the enclosed components and the end take
        /// IsExpanded as their visibility, and links are refreshed. Then everything after the end
        /// shifts by the start-to-end offset.
        /// </summary>
        private void UpdateRelatedComponents() {
            EndModel.NotifyConnectionPointUpdated();

            foreach (var component in ComponentModelUtil.GetComponentsBetween(this, EndModel)) {
                component.IsVisible = IsExpanded;
                component.NotifyConnectionPointUpdated();
            }

            EndModel.IsVisible = IsExpanded;

            Script.RefreshLinkVisibility();

            var wdiff = EndModel.X - X;
            var hdiff = EndModel.Y - Y;

            // Example: a start at (100, 50) and an end at (400, 50) give wdiff 300. When
            // collapsing, later components move to X - 300, clamped at 0. When expanding, wdiff
            // becomes -300, so they move back to X + 300.
            if (IsExpanded) {
                wdiff = -wdiff;
                hdiff = -hdiff;
            }

            foreach (var component in ComponentModelUtil.GetAllComponentsAfter(endModel)) {
                if (component != this && component != EndModel) {
                    var nextX = component.X - wdiff;
                    var nextY = component.Y - hdiff;
                    component.X = nextX < 0 ? 0 : nextX;
                    component.Y = nextY < 0 ? 0 : nextY;
                }
            }
        }
    }
}
