/*
 * Builds the export wizard's state. The constructor starts a loader, and when loading is done it
 * publishes the server's items as categories in a fixed order. The wizard pages then check items,
 * pick a save file and set options, while the file name validation switches the Next button on and
 * off. ExecuteExport collects the ids of the checked items for each category, adds the options and
 * sends them to the server migration manager. Its callback downloads the server's temporary result
 * into the chosen file and then raises ExportFinished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.ServerMigration;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Shared by the pages of the export wizard: the export categories with their checked items,
    /// the file the export is saved to, and the export itself.
    /// </summary>
    public class ExportWizardViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// The local file chosen in the save dialog; the export is written into it.
        /// </summary>
        public class ExportFileInfo : SaveFileDialogStreamProvider
        {
            public ExportFileInfo(SaveFileDialog dialog)
                : base(dialog)
            {
            }

            public string Name
            {
                get { return SafeFileName; }
            }
        }

        /// <summary>
        /// Sets the order of the categories in the tree. A CategoryId left out of this list never
        /// reaches Categories, so CheckedIds always returns an empty array for it.
        /// </summary>
        private static readonly CategoryId[] CategoryOrder =
        {
            CategoryId.User, CategoryId.Group, CategoryId.Service, CategoryId.GlobalResource,
            CategoryId.EnvironmentVariable, CategoryId.Trigger, CategoryId.Calendar, CategoryId.Project,
            CategoryId.Logger, CategoryId.MountPoint, CategoryId.GlobalSchema
        };

        private readonly ValidationService exportFileNameValidation = new ValidationService();
        /// <summary>
        /// Both arrays start empty rather than null, so SetCheckedAll, CheckedIds and the two
        /// IsXSelected properties work before the loader finishes.
        /// </summary>
        private ExportCategory[] categories = new ExportCategory[0];
        private IExportItem[] exportItems = new IExportItem[0];
        private ExportFileInfo exportFile;

        /// <summary>
        /// The empty delegate lets the event be raised without a null check.
        /// </summary>
        public event EventHandler ExportFinished = delegate { };

        public ExportWizardViewModel(StudioContext studioContext, ButtonModel buttonModel)
            : base(studioContext)
        {
            // After each validation run, Next is enabled only when the export file name has no
            // errors.
            exportFileNameValidation.ValidationExecuted += (s, e) => buttonModel.IsNextEnabled = !exportFileNameValidation.HasErrors;

            var loader = new ExportItemLoader(studioContext);
            // Categories stays empty until Done fires. Assigning through the property raises the
            // change notice that fills the tree.
            loader.Done += (s, e) => Categories = CategoryOrder.Select(id => loader[id]).ToArray();
            loader.Start();
        }

        public ExportCategory[] Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                NotifyPropertyChanged("Categories");
            }
        }

        /// <summary>
        /// The items of the category selected in the tree.
        /// </summary>
        public IExportItem[] ExportItems
        {
            get { return exportItems; }
            set
            {
                exportItems = value;
                NotifyPropertyChanged("ExportItems");
            }
        }

        public bool IsTriggerSelected
        {
            // This is true when at least one trigger is checked. It is computed on every read, and
            // this class raises no change notice for it.
            get { return CheckedIds(categories, CategoryId.Trigger).Length > 0; }
        }

        public bool IsProjectSelected
        {
            get { return CheckedIds(categories, CategoryId.Project).Length > 0; }
        }

        public TriggerStatusOption TriggerStatusOption { get; set; }

        public bool ExportsLatestProject { get; set; }

        public ValidationService ExportFileNameValidation
        {
            get { return exportFileNameValidation; }
        }

        public ExportFileInfo ExportFile
        {
            get { return exportFile; }
            set
            {
                exportFile = value;
                NotifyPropertyChanged("ExportFile");
                // ExportFileName is derived from ExportFile, so both names are notified.
                NotifyPropertyChanged("ExportFileName");
            }
        }

        /// <summary>
        /// The chosen file's name; the setter only checks a name pushed back by the view.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(DSServerStrings), ErrorMessageResourceName = "ExportFileNameRequiredErrorMessage")]
        public string ExportFileName
        {
            get { return exportFile == null ? null : exportFile.Name; }
            // The value is only checked against the Required rule and is never stored. The getter
            // always reads the chosen file.
            set { ValidationUtil.ValidateProperty(this, value, "ExportFileName"); }
        }

        public void SetCheckedAll(bool isChecked)
        {
            foreach (ExportCategory category in categories)
            {
                category.IsChecked = isChecked;
            }
        }

        /// <summary>
        /// The names of the checked items of every category, with the export options.
        /// </summary>
        public static ExportArgs CreateExportArgs(ExportCategory[] categories, TriggerStatusOption triggerStatusOption, bool exportsLatestProject)
        {
            // Every list holds only checked ids. For example, Users with a checked and b unchecked
            // gives Users = ["a"], and a category with nothing checked gives an empty array, not
            // null.
            return new ExportArgs
            {
                Users = CheckedIds(categories, CategoryId.User),
                Groups = CheckedIds(categories, CategoryId.Group),
                Services = CheckedIds(categories, CategoryId.Service),
                GlobalResources = CheckedIds(categories, CategoryId.GlobalResource),
                EnvironmentVariables = CheckedIds(categories, CategoryId.EnvironmentVariable),
                Triggers = CheckedIds(categories, CategoryId.Trigger),
                Calendars = CheckedIds(categories, CategoryId.Calendar),
                Projects = CheckedIds(categories, CategoryId.Project),
                Loggers = CheckedIds(categories, CategoryId.Logger),
                MountPoints = CheckedIds(categories, CategoryId.MountPoint),
                GlobalSchemas = CheckedIds(categories, CategoryId.GlobalSchema),
                TriggerStatusOption = triggerStatusOption,
                ExportsLatestProject = exportsLatestProject
            };
        }

        /// <summary>
        /// The server builds the export file, which is then copied into the chosen local file.
        /// </summary>
        public void ExecuteExport()
        {
            // The service is resolved before the export starts and is captured by the callback.
            IFileSystemService fileSystemService = StudioContext.GetService<IFileSystemService>();
            // exportFile is read when the callback runs, not when the export is started.
            // ExportFinished is raised only after the download has finished.
            ServerMigrationManager.Instance.Export(CreateExportArgs(categories, TriggerStatusOption, ExportsLatestProject), (serverTmpPath, messages) =>
                DownloadUtil.Download(fileSystemService, serverTmpPath, exportFile, () => ExportFinished(this, EventArgs.Empty)));
        }

        private static string[] CheckedIds(ExportCategory[] categories, CategoryId id)
        {
            var ids = new List<string>();
            // This concatenates every category with the matching id, in category order and then
            // item order.
            foreach (ExportCategory category in categories.Where(c => c.Id == id))
            {
                ids.AddRange(category.ExportItems.Where(item => item.IsChecked).Select(item => item.Id));
            }
            return ids.ToArray();
        }
    }
}
