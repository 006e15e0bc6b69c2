/*
 * Wraps a single Result in EventArgs so event handlers can read it; the value is set once in the
 * constructor and cannot be replaced.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public class ConstraintResetEventArgs : EventArgs
    {
        private readonly WebStudio.Models.Communication.Result result;

        public ConstraintResetEventArgs(WebStudio.Models.Communication.Result result)
        {
            this.result = result;
        }

        public WebStudio.Models.Communication.Result Result
        {
            get { return result; }
        }
    }
}
