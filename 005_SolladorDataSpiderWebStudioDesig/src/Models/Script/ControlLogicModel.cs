/*
 * ControlLogicModel is a component that belongs to a non-null bracket component.
 * NumberedControlLogicModel adds an index from 1 to 99 among the siblings of the same bracket.
 * Moving up or down swaps indices with the neighbour, and GetNewControlLogicIndex picks the lowest
 * index not yet in use.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class ControlLogicModel : ComponentModel {

        public ControlLogicModel(DesignerContext context, ScriptContent script, string id, BracketComponentModel bracketComp)
            : base(context, script, id) {
            Assert.NotNull(bracketComp, "BracketComponentModel");

            BracketComponent = bracketComp;
        }

        public BracketComponentModel BracketComponent {
            get;
            set;
        }

        public override bool SupportsInputMemoLink {
            get {
                return false;
            }
        }

    }

    public abstract class NumberedControlLogicModel : ControlLogicModel {
        public abstract int ControlLogicIndex { get; set; }

        /// <summary>
        /// Initialized with an empty delegate, so raising the event needs no null check even with
        /// no subscribers.
        /// </summary>
        public event EventHandler ControlLogicIndexChanged = delegate { };

        private const int MinimumIndex = 1;
        private const int MaximumIndex = 99;

        public NumberedControlLogicModel(DesignerContext context, ScriptContent script, string id, BracketComponentModel bracketComp)
            : base(context, script, id, bracketComp) {
        }

        /// <summary>
        /// Swaps with the sibling of the same bracket one index lower. For example, index 3 moving
        /// up gives that sibling 3 and this model 2. With no sibling at 2 this only decrements, and
        /// it stops at index 1.
        /// </summary>
        public void MoveUpIndex() {
            if (ControlLogicIndex == MinimumIndex) {
                return;
            }

            var otherComponent = Script.Components.Children.OfType<NumberedControlLogicModel>().FirstOrDefault(component => component.BracketComponent == BracketComponent && component.ControlLogicIndex == (ControlLogicIndex - 1));
            if (otherComponent != null) {
                otherComponent.ControlLogicIndex = ControlLogicIndex;
            }

            ControlLogicIndex = ControlLogicIndex - 1;
        }

        /// <summary>
        /// The mirror of MoveUpIndex: swaps with the sibling one index higher and stops at index
        /// 99.
        /// </summary>
        public void MoveDownIndex() {
            if (ControlLogicIndex == MaximumIndex) {
                return;
            }

            var otherComponent = Script.Components.Children.OfType<NumberedControlLogicModel>().FirstOrDefault(component => component.BracketComponent == BracketComponent && component.ControlLogicIndex == (ControlLogicIndex + 1));
            if (otherComponent != null) {
                otherComponent.ControlLogicIndex = ControlLogicIndex;
            }

            ControlLogicIndex = ControlLogicIndex + 1;
        }

        protected void NotifyControlLogicIndexChanged() {
            ControlLogicIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tries i from 1 upward while i &lt; 99, so 99 itself is never returned. Only numbered
        /// models reached through the bracket's output process flows are checked. With indices 1, 2
        /// and 4 in use, the result is 3. It throws once 1 through 98 are all taken.
        /// </summary>
        public static int GetNewControlLogicIndex(BracketComponentModel model) {
            var defaultIndex = 1;

            for (int i = defaultIndex; i < MaximumIndex; i++) {
                var hasIndex = false;
                foreach (var link in model.OutputProcessFlows) {
                    if (link.ToModel is NumberedControlLogicModel) {
                        NumberedControlLogicModel control = (NumberedControlLogicModel)link.ToModel;
                        if (i == control.ControlLogicIndex) {
                            hasIndex = true;
                        }
                    }
                }
                if (!hasIndex) {
                    return i;
                }
            }
            throw new InvalidOperationException("Cannot assign new index for ControlLogicModel. BracketModel=" + model);
        }

    }
}
