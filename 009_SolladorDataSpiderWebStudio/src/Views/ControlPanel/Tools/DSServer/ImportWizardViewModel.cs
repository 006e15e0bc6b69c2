/*
 * Holds the import wizard's state: the chosen export file, its name validation, which gates the
 * Next button, and the import options. ExecuteImport passes the file and options to the server
 * migration manager and raises ImportFinished when the manager calls back. Change notification is
 * implemented here directly.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Sollador.DataSpider.WebStudio.Models.ServerMigration;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Shared by the pages of the import wizard: the export file to import, the import options and
    /// the import itself.
    /// </summary>
    public class ImportWizardViewModel : INotifyPropertyChanged
    {
        private readonly ValidationService fileNameValidation = new ValidationService();
        private FileInfo importFile;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler ImportFinished = delegate { };

        public ImportWizardViewModel(ButtonModel buttonModel)
        {
            // Next stays enabled only while the file name check reports no errors.
            fileNameValidation.ValidationExecuted += (s, e) => buttonModel.IsNextEnabled = !fileNameValidation.HasErrors;
        }

        public ValidationService FileNameValidation
        {
            get { return fileNameValidation; }
        }

        public FileInfo ImportFile
        {
            get { return importFile; }
            set
            {
                importFile = value;
                NotifyPropertyChanged("ImportFile");
                // FileName is derived from ImportFile, so both are notified.
                NotifyPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// The chosen file's name; the setter only checks a name pushed back by the view.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(DSServerStrings), ErrorMessageResourceName = "ImportFileNameRequiredErrorMessage")]
        public string FileName
        {
            get { return importFile == null ? null : importFile.Name; }
            // The name is validated against the Required rule but never stored.
            set { ValidationUtil.ValidateProperty(this, value, "FileName"); }
        }

        public TriggerStatusOption TriggerStatusOption { get; set; }

        public bool MergesProject { get; set; }

        public void ExecuteImport()
        {
            // The file is whatever ImportFile holds when ExecuteImport is called.
            var args = new ImportArgs
            {
                ImportFile = importFile,
                TriggerStatusOption = TriggerStatusOption,
                MergesProject = MergesProject
            };
            // ImportFinished is raised whenever the manager calls back, whatever messages it
            // passes.
            ServerMigrationManager.Instance.Import(args, messages => ImportFinished(this, EventArgs.Empty));
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
