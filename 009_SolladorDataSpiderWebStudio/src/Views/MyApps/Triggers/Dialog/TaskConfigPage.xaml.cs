/*
 * Supplies a wizard page for a trigger's task settings, bound to an immutable model that holds the
 * module name and task ID. The page lets the wizard finish only on two specific settings groups.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers.Dialog
{
    public class TaskConfigModel
    {
        private readonly string moduleName;
        private readonly string taskId;


        public string ModuleName { get { return moduleName; } }

        public string TaskId { get { return taskId; } }


        public TaskConfigModel(string moduleName, string taskId)
        {
            this.moduleName = moduleName;
            this.taskId = taskId;
        }
    }

    public partial class TaskConfigPage : PropertyConfigWizardPage
    {
        private readonly TaskConfigModel model;


        public TaskConfigPage(string groupKey, TriggerPropertyConfigurator configurator, string moduleName, string taskId)
            : base(groupKey, configurator)
        {
            model = new TaskConfigModel(moduleName, taskId);
            // The model is set as DataContext before InitializeComponent, so bindings in the
            // markup resolve against it as soon as they are created.
            DataContext = model;
            InitializeComponent();
        }

        public override bool CanFinish
        {
            // Both conditions must hold: the base must allow finishing, and the group key must
            // equal one of the two strings exactly (case-sensitive). A null key matches neither.
            get { return base.CanFinish && ("EXECUTE_SETTING".Equals(GroupKey) || "EXECUTE_OPTION".Equals(GroupKey)); }
        }
    }
}
