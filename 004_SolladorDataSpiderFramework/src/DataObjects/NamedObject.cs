namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// An object known by a name, such as a project, folder or global resource.
    /// </summary>
    public interface NamedObject
    {
        string Name { get; }
    }
}
