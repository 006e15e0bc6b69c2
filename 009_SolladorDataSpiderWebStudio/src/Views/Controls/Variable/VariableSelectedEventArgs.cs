/*
 * Carries a selected variable expression and the control it is meant for. The single-argument
 * form, used by VariableListPanel, leaves Control null, so handlers that read Control need the
 * two-argument form.
 */
using System;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable
{
    public class VariableSelectedEventArgs : EventArgs
    {
        private readonly Control control;
        private readonly string expression;

        public VariableSelectedEventArgs(string expression)
            : this(null, expression)
        {
        }

        public VariableSelectedEventArgs(Control control, string expression)
        {
            this.control = control;
            this.expression = expression;
        }

        public Control Control
        {
            get { return control; }
        }

        public string Expression
        {
            get { return expression; }
        }
    }
}
