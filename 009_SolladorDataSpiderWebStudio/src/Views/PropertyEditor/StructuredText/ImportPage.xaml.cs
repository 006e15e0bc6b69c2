/*
 * Runs a single-page wizard step where the user picks a DataSpider file path, can preview it, and
 * then finishes an import. Validation runs once when the page loads and again on every edit of the
 * path text. The view model's ValidationService reports the results, and the view model turns them
 * into the Finish and Preview button states. Browse opens a file chooser starting near the current
 * path. Finishing may first ask the user to confirm when a structure already exists, then calls
 * the view model's Finish before closing the wizard.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public partial class ImportPage : WizardDialogPage
    {
        public ImportPage()
        {
            InitializeComponent();

            // Validating on load sets the Finish and Preview buttons from the initial path before
            // the user types anything.
            Loaded += delegate
            {
                ViewModel.ValidationService.Validate();
            };
        }

        /// <summary>
        /// DataContext must hold an ImportViewModel; any other value makes this cast throw.
        /// </summary>
        private ImportViewModel ViewModel
        {
            get { return (ImportViewModel)DataContext; }
        }

        void OnPathChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.ValidationService.Validate();
        }

        void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            var parentAbsolutePath = ViewModel.Path;

            // An absolute path opens the chooser in that file's parent folder; any other value is
            // passed through unchanged as the starting location.
            if (FilePath.IsAbsolute(parentAbsolutePath))
            {
                var filePath = new FilePath(parentAbsolutePath);
                parentAbsolutePath = filePath.ParentAbsolutePath;
            }

            var chooser = new FileChooserDialog(parentAbsolutePath, FileSystemType.DataSpider);
            chooser.Closed += OnChooserClosed;

            chooser.ShowOpenDialog();
        }

        void OnChooserClosed(object sender, FileChooserDialogClosedEventArgs e)
        {
            // A cancelled chooser leaves Path untouched; assigning Path runs the property check in
            // its setter.
            if (e.Result == FileChooserDialogResult.OK)
                ViewModel.Path = e.Path;
        }

        void OnPreviewButtonClick(object sender, RoutedEventArgs e)
        {
            var charsetInfoService = Studio.StudioContext.GetService<ICharsetInfoService>();
            // Shows the selected file read-only in previewer mode, decoded with the studio's
            // default charset.
            var previewer = new TextEditor(null, ViewModel.Path, charsetInfoService.DefaultCharsetName)
            {
                Type = TextEditorType.TextPreviewer
            };

            DialogUtil.ShowModalDialog(Studio.MainContentPanel, previewer);
        }

        void OnFinishClicked(object sender, CancelEventArgs e)
        {
            // The wizard's own finish is always cancelled, so the page closes only through
            // DoFinish, possibly later when the warning dialog returns OK.
            e.Cancel = true;

            if (ViewModel.HasStructure)
            {
                var warningDialog = new WarningDialog(
                    StructuredTextStrings.ImportWarningDialogTitle,
                    StructuredTextStrings.ImportWarningDialogMessage);

                warningDialog.Closed += delegate(object o, WarningDialogClosedEventArgs args)
                {
                    if (args.Result == WarningDialogResult.OK)
                        DoFinish();
                };
                warningDialog.Show(Studio.MainContentPanel);
            }
            else
            {
                DoFinish();
            }
        }

        /// <summary>
        /// The view model starts the import before the page's Finish closes the wizard.
        /// </summary>
        void DoFinish()
        {
            ViewModel.Finish();
            Finish();
        }
    }
}
