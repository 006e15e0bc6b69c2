/*
 * Configures trigger task properties in a wizard. It sends create and update commands to the
 * triggerManager endpoint with the module name and task ID attached, and gives the wizard a
 * TriggerEditorContext for the same module.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Wizard;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{
  public class TriggerPropertyConfigurator : WizardPropertyConfigurator
  {
    private readonly string moduleName;
    private readonly string taskId;
    private readonly Dictionary<string, string> bannerDescription = new Dictionary<string, string>();
    
    public TriggerPropertyConfigurator(StudioContext context, string moduleName, Property[] properties, string taskId)
      : base(context, properties)
    {
      this.moduleName = moduleName;
      this.taskId = taskId;
      // The editor context gets this same module name, so its table assistant asks for variables
      // of this trigger module.
      EditorContext = new TriggerEditorContext(moduleName);
    }

    protected override Command NewCreateCommand()
    {
      // taskId can be null here, as when TriggerService builds a configurator from a module name
      // alone; the update command differs only in its name.
      return new Command("createWizard").Param("TriggerOperation").Attr("moduleName", this.moduleName).Attr("taskId", this.taskId);
    }

    protected override Command NewUpdateCommand()
    {
      return new Command("updateWizard").Param("TriggerOperation").Attr("moduleName", this.moduleName).Attr("taskId", this.taskId);
    }

    protected override string Uri
    {
      get
      {
        return "triggerManager";
      }
    }
  }
}
