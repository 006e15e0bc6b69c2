/*
 * Shows the settings of one global schema inside a wizard dialog: a referers tab built by
 * DesignerProxy and a security tab. Whether the security tab can be edited depends on an ownership
 * and permission check. The schema name is read once at construction and reused as the key for the
 * referers form and for the update. On Finish, OnFinished takes owner, group and mode from the
 * security form and passes them through SchemaConfigViewModel.Save to the global schema service.
 * SaveCompleted is raised from the service callback.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Designer;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public partial class SchemaConfigPage : WizardDialogPage
    {
        /// <summary>
        /// Raised only from the save callback, so it never fires when Finish is clicked with no
        /// security changes.
        /// </summary>
        public event EventHandler SaveCompleted = delegate { };

        private readonly string name;
        private readonly SchemaConfigViewModel model;
        /// <summary>
        /// Stays null until the IsModifiable callback runs, because it is assigned only inside that
        /// callback; OnFinished skips saving while it is null.
        /// </summary>
        private SecurityConfigForm securityConfigForm;

        public SchemaConfigPage(StudioContext context, GlobalSchemaModel schemaModel, ButtonModel buttons) {
            InitializeComponent();

            this.name = schemaModel.Name;
            this.NameTextBlock.Text = name;

            this.model = new SchemaConfigViewModel(context, buttons);
            this.DataContext = this.model;

            this.FinishClicked += new EventHandler<CancelEventArgs>(OnFinished);

            // RefererForm
            this.ReferersTab.Content = DesignerProxy.CreateReferersForm(context, name);

            // SecurityConfigForm
            IsModifiable(context, schemaModel, modifiable =>
            {
                this.securityConfigForm = new SecurityConfigForm(schemaModel);
                this.securityConfigForm.IsEnabled = modifiable; 

                this.SecurityTab.Content = this.securityConfigForm;
            });
        }

        /// <summary>
        /// Decides in this order: with no repository the result is false; a root user or the schema
        /// owner gets true; any other user is settled by the service check. Example: a non-root
        /// user whose name differs from Schema.Owner reaches CanWriteToTheGlobalSchema, and the
        /// form is enabled only if that call reports true.
        /// </summary>
        private static void IsModifiable(StudioContext context, GlobalSchemaModel item, Action<bool> callback) {
            if (!context.IsRepositoryAvailable) {
                callback(false);
                return;
            }

            DSUser user = context.LoginUser;

            if (user.IsRoot) {
                callback(true);
                return;
            }

            if (user.Name == item.Schema.Owner) {
                callback(true);
                return;
            }

            IGlobalSchemaService service = context.GetService<IGlobalSchemaService>();
            service.CanWriteToTheGlobalSchema(item.Name, callback);
        }

        public override void InitButtons() {
            this.model.InitButtonsState();
        }

        /// <summary>
        /// Never sets e.Cancel, so Finish goes ahead. Nothing is saved when the form does not exist
        /// yet or has no changes.
        /// </summary>
        private void OnFinished(object sender, CancelEventArgs e) {
            if (this.securityConfigForm == null) {
                return;
            }

            if (!this.securityConfigForm.IsModified()) {
                return;
            }

            SecurityInfo securityInfo = this.securityConfigForm.GetSecurityInfo();

            this.model.Save(new UpdateContext {
                Name = this.name,
                Owner = securityInfo.Owner,
                Group = securityInfo.Group,
                Mode = securityInfo.Mode
            }, () => this.SaveCompleted(this, EventArgs.Empty));
        }
    }
}
