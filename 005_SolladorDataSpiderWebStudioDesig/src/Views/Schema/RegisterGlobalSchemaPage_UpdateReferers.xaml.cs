using System;
using System.Collections.Generic;
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    /// <summary>
    /// Last page of the global schema registration: lists the components of other projects that
    /// use the schema's name, and on Execute gives them the new schema and saves their projects.
    /// Finish comes once that is done, or at once when no component refers to the name.
    /// </summary>
    public partial class RegisterGlobalSchemaPage_UpdateReferers : WizardDialogPage
    {
        private readonly DesignerContext context;
        private bool loaded;
        private bool updating;
        private bool updated;

        public RegisterGlobalSchemaPage_UpdateReferers(DesignerContext context, string schema, RefererIdentifier self)
        {
            InitializeComponent();
            this.context = context;
            ViewModel = new RegisterGlobalSchemaPage_UpdateReferersViewModel(context, schema, self);
            DataContext = ViewModel;
            ViewModel.LoadingCompleted += OnLoadingCompleted;
            ViewModel.UpdateCompleted += OnUpdateCompleted;
        }

        public RegisterGlobalSchemaPage_UpdateReferersViewModel ViewModel { get; private set; }

        /// <summary>
        /// Collects the referers of the schema name chosen on the first page.
        /// </summary>
        public void SetUpPage(string schemaName)
        {
            ViewModel.ConfigureReferers(schemaName);
            InitButtons();
        }

        /// <summary>
        /// Once the referring projects are changed and saved there is no way back: Back and
        /// Cancel stay off from Execute on.
        /// </summary>
        public override void InitButtons()
        {
            IsBackEnabled = !updating && !updated;
            IsNextEnabled = false;
            IsFinishEnabled = loaded && !updating && (updated || ViewModel.IsEmpty());
            IsCancelEnabled = !updating && !updated;
            ExecuteButton.IsEnabled = loaded && !updating && !updated && !ViewModel.IsEmpty();
        }

        private void OnExecuteButtonClick(object sender, RoutedEventArgs e)
        {
            updating = true;
            InitButtons();
            ViewModel.UpdateReferers();
        }

        private void OnLoadingCompleted(object sender, EventArgs e)
        {
            loaded = true;
            if (!ViewModel.IsAllTheReferringProjectsLoaded)
            {
                context.StudioContext.GetUiService<IStudioUiService>().ShowMessageDialog(SchemaStrings.ProjectLoadErrorTitle, SchemaStrings.ProjectLoadErrorMessageForUpdate);
            }
            InitButtons();
        }

        /// <summary>
        /// The results go to the server's update log; a component that lost mapping links is
        /// reported to the user.
        /// </summary>
        private void OnUpdateCompleted(object sender, EventArgs<bool, List<LogData>> e)
        {
            updating = false;
            updated = true;
            context.GetService<IGlobalSchemaService>().RecordGlobalSchemaUpdateLogs(e.Arg2);
            if (e.Arg1)
            {
                context.StudioContext.GetUiService<IStudioUiService>().ShowMessageDialog(SchemaStrings.ComponentModificationHeader, SchemaStrings.MappingLinkBroken);
            }
            InitButtons();
        }
    }
}
