/*
 * Wizard page that shows a local schema tree beside the server's version of the named global
 * schema. The constructor renders the local XML, and ConfigureServerSchema fetches the server
 * schema asynchronously and either renders it or shows a new-registration label. Finish is enabled
 * only when no server schema exists, and the page keeps its Back and Finish state in fields so
 * InitButtons can reapply it.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Designer;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    public partial class RegisterGlobalSchemaPage_Compare : WizardDialogPage
    {
        private readonly IGlobalSchemaService globalSchemaServive;

        private bool backEnabled;

        private bool readyToFinish;

        public RegisterGlobalSchemaPage_Compare(Models.DesignerContext context, string schemaXml)
        {
            InitializeComponent();
            globalSchemaServive = context.GetService<IGlobalSchemaService>();
            backEnabled = true;
            LocalSchemaPanel.Children.Add(DesignerProxy.GenerateSchemaTree(schemaXml));
        }

        public override void InitButtons()
        {
            // Read from fields so state set by DisableBack and ConfigureServerSchema survives each
            // button reset.
            IsBackEnabled = backEnabled;
            IsNextEnabled = true;
            IsFinishEnabled = readyToFinish;
            IsCancelEnabled = true;
        }

        /// <summary>
        /// Takes effect the next time InitButtons runs; it does not change IsBackEnabled directly.
        /// </summary>
        public void DisableBack()
        {
            backEnabled = false;
        }

        public void ConfigureServerSchema(string globalSchemaName)
        {
            globalSchemaServive.GetGlobalSchema(globalSchemaName, schema =>
            {
                ServerSchemaPanel.Children.Clear();
                // No schema under this name means a new registration, so the page can finish here;
                // an existing schema disables Finish.
                if (schema == null)
                {
                    ServerSchemaPanel.Children.Add(new Label { Content = SchemaStrings.NewRegistration, VerticalAlignment = VerticalAlignment.Top });
                    readyToFinish = true;
                    IsFinishEnabled = readyToFinish;
                }
                else
                {
                    ServerSchemaPanel.Children.Add(DesignerProxy.GenerateSchemaTree(schema.Schema));
                    readyToFinish = false;
                    IsFinishEnabled = readyToFinish;
                }
            });
        }
    }
}
