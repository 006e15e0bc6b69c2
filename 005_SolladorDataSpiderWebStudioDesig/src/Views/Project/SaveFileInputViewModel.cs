/*
 * Holds the label, chosen path and output stream provider for the save-file picker, plus the
 * ValidationService that the document dialog listens to. Label and Path raise PropertyChanged on
 * every successful set.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public class SaveFileInputViewModel : INotifyPropertyChanged
    {
        private readonly ValidationService filePathValidation = new ValidationService();
        private string label;
        private string path;
        /// <summary>
        /// Assigned by SaveFileInput when it loads, using its own SaveFileDialog.
        /// </summary>
        private SaveFileDialogStreamProvider saveFileDialogStreamProvider;

        #region Properties

        public ValidationService FilePathValidation
        {
            get { return this.filePathValidation; }
        }

        public string Label
        {
            get { return this.label; }
            set
            {
                this.label = value;
                // Raised even when the new label equals the old one.
                this.NotifyPropertyChanged("Label");
            }
        }

        public string Path
        {
            get { return this.path; }
            set
            {
                // A null, empty or whitespace-only value throws a ValidationException with a
                // resource message and is not stored, so the previous path remains.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ValidationException(Resources.Designer.Project.ProjectStrings.SaveFileRequiredErrorMessage);
                }

                this.path = value;
                this.NotifyPropertyChanged("Path");
            }
        }

        public SaveFileDialogStreamProvider OutputStreamProvider
        {
            get { return this.saveFileDialogStreamProvider; }
            set
            {
                this.saveFileDialogStreamProvider = value;
                // Writes the field directly, so there is no blank check, then raises the
                // change notification. A null provider throws here.
                this.path = this.saveFileDialogStreamProvider.SafeFileName;
                this.NotifyPropertyChanged("Path");
            }
        }

        #endregion
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Every notification goes through here. The empty-delegate initialiser means
        /// PropertyChanged is never null.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
