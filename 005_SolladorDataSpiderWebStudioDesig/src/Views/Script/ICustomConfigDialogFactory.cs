/*
 * Factory contract that builds a CustomConfigDialog from context, script, component model and a
 * new-item flag.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public interface ICustomConfigDialogFactory
    {
        CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem);
    }
}
