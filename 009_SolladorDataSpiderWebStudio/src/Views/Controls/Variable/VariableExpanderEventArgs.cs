/*
 * Carries the Expander whose state is changing or has changed, from the variable lists through
 * AssistantPanel to the assistant.
 */
using System;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    public class VariableExpanderEventArgs : EventArgs {

        private readonly Expander expander;

        public VariableExpanderEventArgs(Expander expander) {
            this.expander = expander;
        }

        public Expander Expander {
            get { return expander; }
        }
    }
}
