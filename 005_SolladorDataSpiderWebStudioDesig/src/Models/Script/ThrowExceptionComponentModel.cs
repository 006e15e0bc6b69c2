/*
 * Models the throw-exception block, a terminal component that uses the new-dialog configuration
 * and the exception help id. It adds no fields of its own.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ThrowExceptionComponentModel : TerminalComponentModel
    {
        public ThrowExceptionComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
        }

        public override bool SupportsNewDialogConfiguration
        {
            get { return true; }
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.basic.exception";
            }
        }
    }
}
