/*
 * Backs the wizard page that asks for a new folder name. CreateFolderPageViewModel hooks the
 * page's Loaded and TextChanged events and seeds FolderName from NamingManager with the names
 * already taken. The FolderName setter rejects bad names by throwing ValidationException. After
 * each load or text change, the view model runs the validation service and turns the page's Finish
 * button on or off, moving focus back to the name box while errors remain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// CreateFolderPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CreateFolderPage : WizardDialogPage
    {
        #region Constructors

        /// <summary>
        /// Finish and Back start enabled here and InitButtons sets Next and Cancel; the view model
        /// later overrides Finish from validation results.
        /// </summary>
        public CreateFolderPage()
        {
            IsFinishEnabled = true;
            IsBackEnabled = true;
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finish is not touched here, so its state comes from the constructor and from validation.
        /// </summary>
        public override void InitButtons()
        {
            IsNextEnabled = false;
            IsCancelEnabled = true;
        }

        #endregion
    }

    public class CreateFolderPageViewModel : INotifyPropertyChanged
    {
        #region Fields
        private readonly CreateFolderPage page;
        private readonly ValidationService validationService = new ValidationService();

        private string folderName;
        /// <summary>
        /// Names already in use; the setter rejects an exact match against any of them, and
        /// Array.IndexOf throws ArgumentNullException if this is null once a name gets past the
        /// earlier checks.
        /// </summary>
        private readonly string[] otherNames;

        #endregion

        #region Constructors


        public CreateFolderPageViewModel(CreateFolderPage page, string[] otherNames)
        {
            this.page = page;
            this.otherNames = otherNames;
            this.page.LayoutRoot.Loaded += OnLoaded;
            this.page.FolderNameTextBox.TextChanged += OnTextChanged;
            // The initial value goes through the FolderName setter, so ValidateNewName applies to
            // it as well.
            FolderName = new NamingManager(otherNames).NewName(Resources.Designer.Project.ProjectStrings.DefaultFolderName);
        }

        #endregion

        #region Properties

        public ValidationService ValidationService
        {
            get { return validationService; }
        }

        public string FolderName
        {
            get { return folderName; }
            set
            {
                // Validation runs before the equality check, so an invalid value throws even when
                // it equals the current one, and the field keeps its previous value.
                this.ValidateNewName(value);
                if (this.folderName != value)
                {
                    this.folderName = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FolderName"));
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Starting with an empty delegate lets the setter invoke the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        #endregion

        #region EventHandler


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Validate();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            this.Validate();
        }

        /// <summary>
        /// Runs the service, then updates Finish from HasErrors, then returns focus to the name box
        /// if errors remain.
        /// </summary>
        private void Validate()
        {
            this.ValidationService.Validate();
            this.RaiseCanExecuteChanged();
            if (this.ValidationService.HasErrors)
            {
                this.page.FolderNameTextBox.Focus();
            }
        }

        private void RaiseCanExecuteChanged()
        {
            // Finish is enabled exactly when the service reports no errors.
            this.page.IsFinishEnabled = !this.ValidationService.HasErrors;
        }

        #endregion

        #region Methods

        private void ValidateNewName(string value)
        {
            // Checks run in order: blank (null, empty or whitespace only), then any '/' or '$',
            // then an exact match in otherNames; the first failure's message is thrown, so "a/b"
            // fails on the second check.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ValidationException(Resources.Designer.Project.ProjectStrings.FolderNameRequiredErrorMessage);
            }
            if (value.Contains("/") || value.Contains("$"))
            {
                throw new ValidationException(Resources.Designer.Project.ProjectStrings.FolderNameInvalidErrorMessage);
            }
            if (Array.IndexOf(this.otherNames, value) != -1)
            {
                throw new ValidationException(Resources.Designer.Project.ProjectStrings.FolderNameDuplicateErrorMessage);
            }
        }

        #endregion

    }

}
