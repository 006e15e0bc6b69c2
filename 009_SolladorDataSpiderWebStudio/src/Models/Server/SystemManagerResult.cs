namespace Sollador.DataSpider.WebStudio.Models.Server
{

    /// <summary>
    /// Success is the first member, so a default-initialized result reads as success.
    /// </summary>
    public enum SystemManagerResult
    {
        Success,
        Failure
    }
}
