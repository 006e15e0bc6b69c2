namespace Sollador.DataSpider.WebStudio.Models.Server
{

    /// <summary>
    /// Succeeded is the first member, so a default-initialized result reads as success.
    /// </summary>
    public enum SystemManagerResult
    {
        Succeeded,
        Failed
    }
}
