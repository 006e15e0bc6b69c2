/*
 * Holds plain and UI services in two dictionaries keyed by the generic type argument used at
 * registration, not by the object's runtime type. Lookups try this container first, then pass to
 * the optional parent, and throw InvalidProgramException when no level has the type.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Services
{
  public class ServiceContainer : IServices, IServiceRegister
  {
    private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();
    private readonly Dictionary<Type, IUiService> uiServices = new Dictionary<Type, IUiService>();
    private readonly IServices parentServices;

    public ServiceContainer() : this(null)
    {
    }

    public ServiceContainer(IServices parentServices)
    {
      this.parentServices = parentServices;
    }

    public TType GetService<TType>() where TType : IService
    {
      // A service registered as RegisterService<IFoo>(impl) is found only by GetService<IFoo>(),
      // not by asking for the implementation's class.
      if (services.ContainsKey(typeof(TType)))
        return (TType)services[typeof(TType)];

      if (parentServices != null)
        return parentServices.GetService<TType>();

      throw new InvalidProgramException("Service not found. type=" + typeof(TType));
    }

    public TType GetUiService<TType>() where TType : IUiService
    {
      if (uiServices.ContainsKey(typeof(TType)))
        return (TType)uiServices[typeof(TType)];

      if (parentServices != null)
        return parentServices.GetUiService<TType>();

      throw new InvalidProgramException("UiService not found. type=" + typeof(TType));
    }

    public void RegisterService<TType>(TType service) where TType : IService
    {
      var type = typeof(TType);
      // Registering the same key again replaces the earlier service instead of throwing, so the
      // last registration wins.
      if (services.ContainsKey(type))
        services.Remove(type);
      services.Add(type, service);
    }

    public void RegisterUiService<TType>(TType service) where TType : IUiService
    {
      var type = typeof(TType);
      if (uiServices.ContainsKey(type))
        uiServices.Remove(type);
      uiServices.Add(type, service);
    }
  }
}
