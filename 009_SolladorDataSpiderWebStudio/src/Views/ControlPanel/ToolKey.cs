namespace Sollador.DataSpider.WebStudio.Views.ControlPanel
{
    /// <summary>
    /// A name that indicates the tool
    /// </summary>
    public enum ToolKey
    {
        DSServer,
        Mount,
        UserAccount,
        GlobalResource,
        RepositoryDB,
        Environment,
        Logger,
        Calendar,
        TaskManager,
        FTPServer,
        ScriptRunnerSQS,
        GlobalSchema
    }
}
