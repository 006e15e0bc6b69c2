/*
 * Immutable pair of a patch name and its applied value, both kept exactly as the strings given,
 * null included.
 */
namespace Sollador.DataSpider.WebStudio.Models.Version {
  public class PatchInfo {
    private readonly string name;
    private readonly string applied;

    public PatchInfo(string name, string applied) {
      this.name = name;
      this.applied = applied;
    }

    public string Name {
      get { return name; }
    }

    public string Applied {
      get { return applied; }
    }
  }
}
