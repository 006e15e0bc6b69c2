/*
 * Holds the chosen import path, validates it in two stages and drives the shared ButtonModel. A
 * validation run first clears the path error. If the ValidationService then reports no attribute
 * errors, ValidatePath checks the file system asynchronously that the path exists and is not a
 * directory. Any problem is stored in ErrorMessage and exposed through INotifyDataErrorInfo
 * against "Path". Every branch ends in OnValidationCompleted, which enables Finish and Preview
 * only when both stages pass. Finish passes type, operation and path to the structured text
 * definition manager and raises ImportCompleted with the resulting TreeProperty.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class ImportViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly StructuredTextType type;
        private readonly OperationMode operation;
        private readonly ButtonModel buttonModel;
        private readonly bool hasStructure;
        private readonly IFileSystemService fileSystemService;
        private readonly ValidationService validationService;
        private string path;
        private string errorMessage;
        private bool previewEnabled;

        /// <summary>
        /// The events start with empty delegates, so they can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };
        public event EventHandler<EventArgs<TreeProperty>> ImportCompleted = delegate { };

        public ImportViewModel(StructuredTextType type, OperationMode operation, ButtonModel buttonModel, bool hasStructure)
        {
            Assert.NotNull(buttonModel, "ButtonModel");

            this.type = type;
            this.operation = operation;
            this.buttonModel = buttonModel;
            this.hasStructure = hasStructure;

            // The import is a single-step wizard, so Next and Back are hidden and only Finish is
            // driven by validation.
            this.buttonModel.NextButtonVisibility = Visibility.Collapsed;
            this.buttonModel.BackButtonVisibility = Visibility.Collapsed;

            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            validationService = new ValidationService();
            // Every Validate call, including those from the page on load and on text change, runs
            // OnValidationExecuted.
            validationService.ValidationExecuted += OnValidationExecuted;
        }

        [Required(ErrorMessageResourceType = typeof(StructuredTextStrings),
                  ErrorMessageResourceName = "SpecifyImportingFileRequiredErrorMessage")]
        public string Path
        {
            get { return path; }
            set
            {
                // The Required rule is checked against the incoming value before it is stored and
                // announced.
                ValidationUtil.ValidateProperty(this, value, "Path");

                path = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Path"));
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                // Errors are always reported for "Path", the only property this model validates.
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Path"));
            }
        }

        public bool IsPreviewEnabled
        {
            get { return previewEnabled; }
            set
            {
                previewEnabled = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsPreviewEnabled"));
            }
        }

        public bool HasStructure
        {
            get { return hasStructure; }
        }

        public ValidationService ValidationService
        {
            get { return validationService; }
        }

        /// <summary>
        /// Yields at most one message, the current ErrorMessage, whatever propertyName is asked
        /// for.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
                yield return errorMessage;
        }

        public bool HasErrors
        {
            // A null or empty message means no error, so assigning null clears the error state.
            get { return !String.IsNullOrEmpty(errorMessage); }
        }

        public void Finish()
        {
            // Imports from the currently stored path; the callback forwards the imported tree
            // property to ImportCompleted listeners.
            StructuredTextDefinitionManager.Instance.Import(
                type, operation, path, treeProperty => ImportCompleted(this, new EventArgs<TreeProperty>(treeProperty)));
        }

        private void ValidatePath()
        {
            // The existence check comes first, so a missing path never reaches GetEntry. Each
            // outcome calls OnValidationCompleted so the buttons update once the asynchronous
            // answer arrives.
            fileSystemService.Exists(path, (p, exists) =>
            {
                if (!exists)
                {
                    ErrorMessage = StructuredTextStrings.SpecifyImportingFileNotFoundErrorMessage;
                    OnValidationCompleted();
                }
                else
                {
                    fileSystemService.GetEntry(path, entry =>
                    {
                        if (entry is Directory)
                        {
                            ErrorMessage = StructuredTextStrings.SpecifyImportingFileIsFolderErrorMessage;
                            OnValidationCompleted();
                        }
                        else
                        {
                            ErrorMessage = null;
                            OnValidationCompleted();
                        }
                    });
                }
            });
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Clearing the old file-system error first means HasErrors reflects only this run.
            // When the attribute check fails, for example on an empty path, the file system is not
            // queried at all.
            ErrorMessage = null;

            if (!validationService.HasErrors)
                ValidatePath();
            else
                OnValidationCompleted();
        }

        private void OnValidationCompleted()
        {
            // Both stages must pass. For example, an existing folder sets ErrorMessage, so
            // HasErrors is true and both buttons are disabled.
            var buttonEnabled = !validationService.HasErrors && !HasErrors;
            buttonModel.IsFinishEnabled = buttonEnabled;
            IsPreviewEnabled = buttonEnabled;
        }
    }
}
