using System.Globalization;
using System.Resources;

/// <summary>
///   The string resources of this assembly, looked up by name.
/// </summary>
internal class SR
{
    private static ResourceManager resourceMan;

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new ResourceManager("SR", typeof(SR).Assembly);
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Returns the string of the given name for the current UI culture.
    /// </summary>
    internal static string GetString(string name)
    {
        return ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
    }
}
