/*
 * An EditorContext that offers no variable input assistants. Both Has methods return false and
 * both Create methods throw InvalidOperationException, so callers must check the matching Has
 * method before creating one.
 */
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DefaultEditorContext : EditorContext
    {
        public bool HasVariableInputAssistant()
        {
            return false;
        }

        public bool HasTableVariableInputAssistant()
        {
            return false;
        }

        public IVariableInputAssistant CreateVariableInputAssistant()
        {
            throw new System.InvalidOperationException("VariableInputAssistant not supported.");
        }

        public IVariableInputAssistant CreateTableVariableInputAssistant()
        {
            throw new System.InvalidOperationException("VariableInputAssistant not supported.");
        }
    }
}
