/*
 * Argument for StudioTool.ActivatedAction: an already-open flag plus free-form arguments.
 */
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioToolOpenArg
    {
        public bool AlreadyOpend { get; set; }

        public object[] Args { get; set; }
    }
}
