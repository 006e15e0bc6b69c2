/*
 * Asks the studio's versionManager for component and patch information and turns the replies into
 * model objects. Each method builds a command with no parameters and posts it through the shared
 * StudioContext. In the response handler it reads only the first result and converts its named
 * parameters before passing them to the caller's callback.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Version {
  public class VersionService : BaseService, IVersionService {
    public VersionService(StudioContext studioContext) : base(studioContext) {
    }

    public void GetComponentInfo(Action<ComponentInfo> callback) {
      const string type = "versionManager";
      const string commandName = "getComponentInfo";
      var req = Request.CreateCommand(commandName).Request;
      StudioContext.PostCommandAsync(type, req, delegate(Response response) {
        var result = response.Results[0];

        var componentInfo = new ComponentInfo(
          result.GetParam("productSpecTitle").Text,
          result.GetParam("productSpecVersion").Text);

        foreach (var moduleParam in result.GetParams("module")) {
          // Parsing ignores case, so a type value that differs from a ModuleType member only in
          // letter case still matches. A value that matches no member makes Enum.Parse throw
          // inside the handler, which ends processing of this response.
          var moduleType =
            (ModuleType)Enum.Parse(typeof(ModuleType), moduleParam["type"], true);

          var moduleInfo = ModuleInfo.Create(moduleType)
              .SpecTitle(moduleParam["specTitle"]).ImplTitle(moduleParam["implTitle"])
              .ImplVersion(moduleParam["implVersion"]).ImplPatchName(moduleParam["implPatchName"])
              .Module;
          componentInfo.Add(moduleInfo);
        }

        // With no callback the reply is still parsed, but the result is dropped.
        if (callback != null) {
          callback(componentInfo);
        }
      }, true, true);
    }

    public void GetPatchList(Action<PatchInfo[]> callback) {
      const string type = "versionManager";
      const string commandName = "getPatchList";
      var req = Request.CreateCommand(commandName).Request;
      StudioContext.PostCommandAsync(type, req, delegate(Response response) {
        var result = response.Results[0];

        var patchList = new List<PatchInfo>();
        // Each patch parameter becomes one PatchInfo, in the order GetParams yields them. If there
        // are none, the callback gets an empty array.
        foreach (var param in result.GetParams("patch")) {
          patchList.Add(new PatchInfo(param["name"], param["applied"]));
        }

        if (callback != null) {
          callback(patchList.ToArray());
        }
      }, true, true);
    }
  }
}
