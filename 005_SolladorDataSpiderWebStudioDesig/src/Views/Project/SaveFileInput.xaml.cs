/*
 * Code-behind for the save-file picker. When loaded, it gives the view model a stream provider
 * that wraps its own SaveFileDialog, then runs validation once; that first run sets the document
 * dialog's OK button state. The Browse button opens the dialog and, on confirmation, copies the
 * chosen file name into the view model and validates again.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class SaveFileInput : UserControl
    {
        public SaveFileInput()
        {
            this.InitializeComponent();
            // The view model is read from DataContext only once the control has loaded, so
            // DataContext must be set by then.
            this.Loaded += this.OnLoaded;
        }

        #region Implementations

        private readonly SaveFileDialog saveFileDialog = new SaveFileDialog()
        {
            Filter = Filters.ToFilterString(Filter.AllFiles)
        };

        #endregion
        #region Properties

        private SaveFileInputViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<SaveFileInputViewModel>(this); }
        }

        #endregion
        #region EventHandlers

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.ViewModel.OutputStreamProvider = new SaveFileDialogStreamProvider(this.saveFileDialog);
            this.ViewModel.FilePathValidation.Validate();
        }

        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            bool? result = this.saveFileDialog.ShowDialog();
            // ShowDialog returns false or null on cancel, and the current path is then left
            // unchanged.
            if (result == true)
            {
                this.ViewModel.Path = this.saveFileDialog.SafeFileName;
                this.ViewModel.FilePathValidation.Validate();
            }
        }

        #endregion
    }
}
