using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
///   The string resources of this assembly, looked up by name. Resources registered for a
///   culture with <see cref="AddResource"/> are asked first.
/// </summary>
internal class SR
{
    private static ResourceManager resourceMan;

    private static readonly Dictionary<string, ResourceManager> customResources = new Dictionary<string, ResourceManager>();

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
    ///   Returns the string of the given name for the current UI culture: from the resources
    ///   registered for that culture (or its language) when they hold it, else from this assembly.
    /// </summary>
    internal static string GetString(string name)
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        ResourceManager custom;
        lock (customResources)
        {
            if (!customResources.TryGetValue(culture.Name, out custom))
                customResources.TryGetValue(culture.TwoLetterISOLanguageName, out custom);
        }

        string value = null;
        if (custom != null)
        {
            try
            {
                value = custom.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
        }

        return value ?? ResourceManager.GetString(name, culture);
    }

    /// <summary>
    ///   Registers the "SR" resources of the given assembly for the culture of the given name.
    /// </summary>
    internal static void AddResource(string name, Assembly assembly)
    {
        lock (customResources)
        {
            customResources[name] = new ResourceManager("SR", assembly);
        }
    }

    /// <summary>
    ///   Removes the resources registered for the culture of the given name.
    /// </summary>
    internal static void RemoveResource(string name)
    {
        lock (customResources)
        {
            customResources.Remove(name);
        }
    }
}
