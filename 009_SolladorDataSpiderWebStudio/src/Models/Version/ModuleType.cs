namespace Sollador.DataSpider.WebStudio.Models.Version
{

    /// <summary>
    /// DataSpider module type
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// Plugin is the first member and so the default value of a ModuleType.
        /// </summary>
        Plugin,
        System
    }
}
