/*
 * Shared view model for the document-generation dialogs. Header, title and description come from
 * abstract hooks, and the dialog also offers an output-file picker and author fields seeded from
 * the project. The constructor creates the SaveFileInputViewModel and subscribes to its path
 * validation. Each validation run then sets IsOKButtonEnabled, which raises its change
 * notification. The author fields are three fill-ins (company, project and author name) plus one
 * information entry, all in a single group. The Spec* properties read the current values back out
 * of those fields by key. OutputStreamProvider is passed straight through from the save-file view
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public abstract class GenerateDocumentDialogViewModelBase
        : INotifyPropertyChanged
    {
        private readonly SaveFileInputViewModel saveFileInputViewModel;
        private readonly ConfigElementField[] authorTabFields;
        /// <summary>
        /// Starts false, so OK stays disabled until the first validation run reports no errors.
        /// </summary>
        private bool isOKButtonEnabled;

        protected GenerateDocumentDialogViewModelBase(ProjectModel projectModel)
        {
            this.saveFileInputViewModel = new SaveFileInputViewModel();
            this.IsPspDataFlowVisible = false;
            // These defaults hide the PSP data flow and expand nodes that have no mapping link.
            this.IsToExpandNodesWithoutMappingLink = true;
            this.authorTabFields = this.CreateAuthorTabFields(projectModel);
            this.saveFileInputViewModel.Label = Resources.Designer.Project.ProjectStrings.GenerateDocumentSaveFileLabel;
            // After this subscription, every Validate() on the file path updates the OK button
            // state.
            this.saveFileInputViewModel.FilePathValidation.ValidationExecuted += this.OnFilePathValidationExecuted;
        }

        public string Header
        {
            get { return this.GetHeader(); }
        }

        public string Title
        {
            get { return this.GetTitle(); }
        }

        public string Description
        {
            get { return this.GetDescription(); }
        }

        public string ImageUri
        {
            // A fixed resource path, shared by both dialog variants.
            get { return "/WebStudio.Designer;component/Images/File.png"; }
        }

        public SaveFileInputViewModel SaveFileInputViewModel
        {
            get { return this.saveFileInputViewModel; }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no PropertyChanged.
        /// </summary>
        public bool IsPspDataFlowVisible
        {
            get;
            set;
        }

        public bool IsToExpandNodesWithoutMappingLink
        {
            get;
            set;
        }

        public ConfigElementField[] AuthorTabFields
        {
            get { return this.authorTabFields; }
        }

        public bool IsOKButtonEnabled
        {
            get { return this.isOKButtonEnabled; }
            set
            {
                this.isOKButtonEnabled = value;
                // The notification is raised on every set, even when the value is unchanged.
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsOKButtonEnabled"));
            }
        }

        public IOutputStreamProvider OutputStreamProvider
        {
            get { return this.saveFileInputViewModel.OutputStreamProvider; }
        }

        public string SpecCompanyName
        {
            get
            {
                // Finds the field by key and returns its current, user-editable value. First
                // cannot fail, because CreateAuthorTabFields always adds this key. The cast holds
                // because every field there is built with a SimpleProperty.
                var companyName = (SimpleProperty)this.authorTabFields.First(
                    configElementField => configElementField.Key == KeyCompanyName).Property;
                return companyName.Value;
            }
        }

        public string SpecProjectName
        {
            get
            {
                var projectName = (SimpleProperty)this.authorTabFields.First(
                    configElementField => configElementField.Key == KeyProjectName).Property;
                return projectName.Value;
            }
        }

        public string SpecAuthorName
        {
            get
            {
                var authorName = (SimpleProperty)this.authorTabFields.First(
                    configElementField => configElementField.Key == KeyAuthorName).Property;
                return authorName.Value;
            }
        }
        #region INotifyPropertyChanged

        /// <summary>
        /// Starting with an empty delegate means the event can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        protected abstract string GetHeader();

        protected abstract string GetTitle();

        protected abstract string GetDescription();

        private void OnFilePathValidationExecuted(object sender, EventArgs eventArgs)
        {
            // OK is enabled exactly when the file-path validation has no errors.
            this.IsOKButtonEnabled = !this.saveFileInputViewModel.FilePathValidation.HasErrors;
        }

        private ConfigElementField[] CreateAuthorTabFields(ProjectModel projectModel)
        {
            // Returns the fields in the order company, project, author, help. Each fill-in starts
            // from the value already stored on the project.
            List<ConfigElementField> retList = new List<ConfigElementField>();

            var fieldConstraintCompanyName = FieldConstraintUtil.CreateFillin(
                KeyCompanyName, GroupKeyAuthor, Resources.Designer.Project.ProjectStrings.GenerateDocumentCompanyNameLabel);
            var configFieldCompanyName = new ConfigElementField(
                fieldConstraintCompanyName, new SimpleProperty(KeyCompanyName, projectModel.SpecCompanyName));
            retList.Add(configFieldCompanyName);

            var fieldConstraintProjectName = FieldConstraintUtil.CreateFillin(
                KeyProjectName, GroupKeyAuthor, Resources.Designer.Project.ProjectStrings.GenerateDocumentProjectNameLabel);
            var configFieldProjectName = new ConfigElementField(
                fieldConstraintProjectName, new SimpleProperty(KeyProjectName, projectModel.SpecProjectName));
            retList.Add(configFieldProjectName);

            var fieldConstraintAuthorName = FieldConstraintUtil.CreateFillin(
                KeyAuthorName, GroupKeyAuthor, Resources.Designer.Project.ProjectStrings.GenerateDocumentAuthorNameLabel);
            var configFieldAuthorName = new ConfigElementField(
               fieldConstraintAuthorName, new SimpleProperty(KeyAuthorName, projectModel.SpecAuthorName));
            retList.Add(configFieldAuthorName);

            // The information entry carries a title and a description with an empty value. No
            // Spec* property reads it.
            var fieldConstraintHelpInfo = FieldConstraintUtil.CreateInformation(
                KeyAuthorInfoHelp, GroupKeyAuthor, "", 
                Resources.Designer.Project.ProjectStrings.GenerateDocumentSaveAuthorInfoTitle, 
                Resources.Designer.Project.ProjectStrings.GenerateDocumentSaveAuthorInfoDescription);
            var configFieldHelpInfo = new ConfigElementField(
               fieldConstraintHelpInfo, new SimpleProperty(KeyAuthorInfoHelp, ""));
            retList.Add(configFieldHelpInfo);

            return retList.ToArray();
        }

        /// <summary>
        /// The keys must stay distinct, because the Spec* getters take the first field with a
        /// matching key. GroupKeyAuthor places all four fields in the same group.
        /// </summary>
        private static readonly string KeyCompanyName = "companyName";
        private static readonly string KeyProjectName = "projectName";
        private static readonly string KeyAuthorName = "authorName";
        private static readonly string KeyAuthorInfoHelp = "authorInfoHelp";
        private static readonly string GroupKeyAuthor = "author";

    }
}
