/*
 * Supplies trigger editors with variable input assistants whose variable lists come from the
 * trigger service. The instance members report that no assistant is supported and throw if asked
 * to create one. NewAssistant and NewTableAssistant build assistants directly, and both run
 * SetVariables, which fills in environment variables at once and trigger variables later through
 * an asynchronous GetVariables callback.
 */
using System;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{

  public class TriggerEditorContext : EditorContext
  {
    private readonly string moduleName;

    public TriggerEditorContext(string moduleName)
    {
      this.moduleName = moduleName;
    }

    public string ModuleName
    {
      get
      {
        return moduleName;
      }
    }

    public bool HasVariableInputAssistant()
    {
      return false;
    }

    public bool HasTableVariableInputAssistant()
    {
      return false;
    }

    /// <summary>
    /// Throws every time, so callers must check HasVariableInputAssistant, which returns false,
    /// before calling this or CreateTableVariableInputAssistant.
    /// </summary>
    public IVariableInputAssistant CreateVariableInputAssistant()
    {
      throw new InvalidOperationException("VariableInputAssistant not supported.");
    }

    public IVariableInputAssistant CreateTableVariableInputAssistant()
    {
      throw new InvalidOperationException("VariableInputAssistant not supported.");
    }

    public static IVariableInputAssistant NewAssistant(ITriggerService triggerService, string triggerModuleName, bool input)
    {
      Assert.NotNullNorBlank(triggerModuleName, "TriggerModuleName");
      VariableInputAssistant assistant = new VariableInputAssistant() {Type = AssistantType.Trigger};
      SetVariables(triggerService, assistant, triggerModuleName, input);
      return assistant;
    }

    /// <summary>
    /// Unlike NewAssistant, this uses the module name given to the constructor and does not assert
    /// that it is non-blank.
    /// </summary>
    public IVariableInputAssistant NewTableAssistant(ITriggerService triggerService, bool input)
    {
      TableVariableInputAssistant assistant = new TableVariableInputAssistant() { Type = AssistantType.Trigger };
      SetVariables(triggerService, assistant, moduleName, input);
      return assistant;
    }

    private static void SetVariables(ITriggerService triggerService, IVariableInputAssistant assistant, string triggerModuleName, bool input)
    {
      // Ignore all callback if logout is in progress.
      if (Instance.IsLogoutInProgress) return;
      // Environment variables are set right away, but trigger variables reach the assistant only
      // when the service's response arrives, so the returned assistant may not hold them yet.
      VariableInputAssistantUtil.SetEnvironmentVariables(assistant);
      triggerService.GetVariables(triggerModuleName, input, assistant.SetTriggerVariables);
    }
  }
}
