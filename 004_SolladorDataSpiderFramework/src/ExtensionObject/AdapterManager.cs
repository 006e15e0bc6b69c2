/*
 * Keeps a process-wide list of adapter factories and finds one that can turn an object into a
 * requested adapter type. Lookup starts at the object's runtime type and climbs its base classes.
 * At each level it checks, in registration order, the factories whose supported object type is
 * exactly that class, and the first one listing the requested type wins.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.Framework.ExtensionObject
{
  public class AdapterManager
  {
    private static List<AdapterFactory> factoryList = new List<AdapterFactory>();

    public static void Register(AdapterFactory factory)
    {
      Assert.NotNull(factory, "AdapterFactory");
      factoryList.Add(factory);
    }

    public static bool HasAdapter<TType>(object o) where TType : class
    {
      return GetAdapterFactory<TType>(o) != null;
    }

    public static TType GetAdapter<TType>(object o) where TType : class
    {
      Assert.NotNull(o, "Object");

      var factory = GetAdapterFactory<TType>(o);
      // No matching factory gives null rather than an exception, which is how HasAdapter tests for
      // an adapter.
      if (factory == null)
        return null;

      return factory.GetAdapter<TType>(o);
    }

    // #### Private

    private static AdapterFactory GetAdapterFactory<TType>(object o) where TType : class
    {
      Assert.NotNull(o, "Object");

      var type = o.GetType();
      while (type != null)
      {
        // Factories for the object's own class are tried before those for its base classes, so a
        // subclass-level factory shadows a base-level one offering the same adapter type.
        foreach (var factory in GetFactories(type))
        {
          var supportedTypes = factory.GetSupportedAdapterTypes();
          foreach (var supportedType in supportedTypes)
            if (supportedType == typeof(TType))
              return factory;
        }

        type = type.BaseType;
      }

      return null;
    }

    private static AdapterFactory[] GetFactories(Type type)
    {
      var list = new List<AdapterFactory>();
      for (int i = 0, loopTo = factoryList.Count; i < loopTo; i++)
      {
        var factory = factoryList[i];
        if (factory.GetSupportedObjectType() == type)
          list.Add(factory);
      }

      return list.ToArray();
    }
  }
}
