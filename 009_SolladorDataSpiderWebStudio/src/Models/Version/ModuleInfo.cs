/*
 * Holds the descriptive strings for one module of a given type, filled in through a fluent
 * builder. Create returns a builder that owns a single ModuleInfo from the start. Each setter
 * writes one field and returns the builder so calls chain, and Module hands back that same
 * instance. Fields that are never set stay null.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Version {
  public class ModuleInfo {

    private readonly ModuleType type;
    private string specTitle;
    private string implTitle;
    private string implVersion;
    private string implPatchName;

    /// <summary>
    /// Private, so instances come only from the nested builder, which as a nested class may call it
    /// and write the private fields.
    /// </summary>
    private ModuleInfo(ModuleType type) {
      this.type = type;
    }

    public ModuleType Type {
      get { return type; }
    }

    public string SpecTitle {
      get { return specTitle; }
    }

    public string ImplTitle {
      get { return implTitle; }
    }

    public string ImplVersion {
      get { return implVersion; }
    }

    public string ImplPatchName {
      get { return implPatchName; }
    }

    public static ModuleInfoBuilder Create(ModuleType type) {
      return new ModuleInfoBuilder(type);
    }

    public class ModuleInfoBuilder {
      private readonly ModuleInfo module;

      public ModuleInfoBuilder(ModuleType type) {
        module = new ModuleInfo(type);
      }

      public ModuleInfoBuilder SpecTitle(string specTitle) {
        module.specTitle = specTitle;
        return this;
      }

      public ModuleInfoBuilder ImplTitle(string implTitle) {
        module.implTitle = implTitle;
        return this;
      }

      public ModuleInfoBuilder ImplVersion(string implVersion) {
        module.implVersion = implVersion;
        return this;
      }

      public ModuleInfoBuilder ImplPatchName(string implPatchName) {
        module.implPatchName = implPatchName;
        return this;
      }

      /// <summary>
      /// Returns the live instance, not a copy, so setters called after reading it still change the
      /// returned object.
      /// </summary>
      public ModuleInfo Module {
        get { return module; }
      }
    }
  }
}
