using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable
{
    /// <summary>
    /// The button that a variable input assistant shows in its popup beside the input control;
    /// clicking it opens the assistant panel.
    /// </summary>
    public class AssistantButton : Button
    {
    }
}
