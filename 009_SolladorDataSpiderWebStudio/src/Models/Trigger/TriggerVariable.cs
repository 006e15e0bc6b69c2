/*
 * Holds one trigger variable's name and display name, both checked with Assert.NotNullNorBlank on
 * construction and fixed afterward.
 */
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{
  public class TriggerVariable
  {
    private readonly string name;
    private readonly string displayName;

    /// <summary>
    /// TriggerService fills these from the name and displayName attributes of each variable
    /// element.
    /// </summary>
    public TriggerVariable(string name, string displayName)
    {
      Assert.NotNullNorBlank(name, "Name");
      Assert.NotNullNorBlank(displayName, "DisplayName");
      this.name = name;
      this.displayName = displayName;
    }

    public string Name
    {
      get { return name; }
    }

    public string DisplayName
    {
      get { return displayName; }
    }
  }
}
