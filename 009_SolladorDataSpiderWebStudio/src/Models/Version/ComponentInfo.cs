/*
 * Holds a product spec title and version together with the modules reported for it, sorting
 * modules into plugin and system lists as they are added.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Version
{

  public class ComponentInfo
  {
    private readonly string productSpecTitle;
    private readonly string productSpecVersion;
    private readonly IList<ModuleInfo> pluginModules = new List<ModuleInfo>();
    private readonly IList<ModuleInfo> systemModules = new List<ModuleInfo>();
    
    public ComponentInfo(string productSpecTitle, string productSpecVersion)
    {
      this.productSpecTitle = productSpecTitle;
      this.productSpecVersion = productSpecVersion;
    }

    public string ProductSpecTitle
    {
      get { return productSpecTitle; }
    }

    public string ProductSpecVersion
    {
      get { return productSpecVersion; }
    }

    public IEnumerable<ModuleInfo> PluginModules
    {
      // Returns the live list, not a copy, so later Add calls are visible through it.
      get { return pluginModules; }
    }

    public IEnumerable<ModuleInfo> SystemModules
    {
      get { return systemModules; }
    }

    public void Add(ModuleInfo moduleInfo)
    {
      // Modules of any type other than Plugin or System are not stored.
      switch (moduleInfo.Type)
      {
        case ModuleType.Plugin:
          pluginModules.Add(moduleInfo);
          break;
        case ModuleType.System:
          systemModules.Add(moduleInfo);
          break;
      }
    }
  }
}
