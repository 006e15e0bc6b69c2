namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// The server addresses (relative to the server) that the designer's commands are posted to.
    /// </summary>
    public static class CommandController
    {
        public const string DesignerService = "designerService";
        public const string ProjectManager = "projectManager";
    }
}
