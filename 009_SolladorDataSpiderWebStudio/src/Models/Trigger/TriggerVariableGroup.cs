/*
 * Collects trigger variables under a display name, as TriggerService builds them from each group
 * element in a getVariables response.
 */
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{
  public class TriggerVariableGroup
  {
    private readonly string displayName;
    private readonly List<TriggerVariable> variableList = new List<TriggerVariable>();
    
    public TriggerVariableGroup(string displayName)
    {
      Assert.NotNullNorBlank(displayName, "DisplayName");
      this.displayName = displayName;
    }

    public void AddTriggerVariable(string name, string displayName)
    {
      AddTriggerVariable(new TriggerVariable(name, displayName));
    }

    public void AddTriggerVariable(TriggerVariable var)
    {
      Assert.NotNull(var, "TriggerVariable");
      variableList.Add(var);
    }

    public string DisplayName
    {
      get { return displayName; }
    }

    public TriggerVariable[] TriggerVariables
    {
      // Returns a new array on each call, so changing it leaves the group's list untouched.
      get { return variableList.ToArray(); }
    }
  }
}
