using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    public partial class RegisterGlobalSchemaPage_Name : WizardDialogPage
    {
        private readonly RegisterGlobalSchemaPage_NameViewModel viewModel;

        /// <summary>
        /// The name last confirmed by the server; Next passes without asking again while the name
        /// stays the same.
        /// </summary>
        private string validatedName;

        public RegisterGlobalSchemaPage_Name(RegisterGlobalSchemaPage_NameViewModel viewModel, bool input)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            BannerTitle = SchemaStrings.GlobalSchemaRegistration;
            BannerDescription = input ? SchemaStrings.RegisterInputSchema : SchemaStrings.RegisterOutputSchema;
            // Subscribed here, before the wizard's own handlers, so an unusable name stops Next
            // before the compare page loads the server schema.
            NextClicked += OnNextClicked;
        }

        public override void InitButtons()
        {
            IsBackEnabled = false;
            IsNextEnabled = true;
            IsFinishEnabled = false;
            IsCancelEnabled = true;
        }

        private void OnNextClicked(object sender, CancelEventArgs e)
        {
            if (validatedName != null && validatedName == viewModel.Name) return;

            e.Cancel = true;
            viewModel.Validate(valid => ThreadUtil.InvokeInMainThread(() =>
            {
                if (!valid) return;
                validatedName = viewModel.Name;
                Next();
            }));
        }
    }
}
