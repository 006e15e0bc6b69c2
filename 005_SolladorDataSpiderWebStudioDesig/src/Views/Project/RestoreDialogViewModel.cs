using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    using Sollador.DataSpider.Framework.Util;

    /// <summary>
    /// Provides a view model for the "restore" dialog view
    /// </summary>
    public class RestoreDialogViewModel
    {

        /// <summary>
        /// Initializes a new view model for the "restore" dialog view
        /// with the specified header, title, message and icon source
        /// </summary>
        /// <param name="header"> header text to include in alert dialog view</param>
        /// <param name="title"> title text to include in alert dialog view</param>
        /// <param name="message"> message text to display when alert dialog is shown</param>
        /// <param name="iconSource">icon Source image to include in alert dialog view</param>
        public RestoreDialogViewModel(string header, string title, string message, string iconSource)
        {
            // Model is created once here and has a private setter, so its header, title, message
            // and icon stay fixed for the dialog's life.
            this.Model = new RestoreDialogModel(header, title, message, iconSource);
        }

        /// <summary>
        /// Gets or sets the value of the "complete" command.
        /// </summary>
        public SimpleCommand CompleteCommand { get; set; }

        /// <summary>
        /// Gets or sets the value of the "cancel" command.
        /// </summary>
        public SimpleCommand CancelCommand { get; set; }

        /// <summary>
        /// SelectedVersion
        /// </summary>
        public string SelectedVersion { get; set; }

        /// <summary>
        /// Gets the "restore" dialog view Model.
        /// </summary>
        public RestoreDialogModel Model { get; private set; }

        /// <summary>
        /// DispalyVersionInfo객체로 변환하고 모델에 추가한다.
        /// </summary>
        /// <param name="info">버전정보</param>
        public void AddVersionInfo(VersionInfo info)
        {
            // Each call appends one row, and duplicates are not filtered out. Because VersionInfos
            // is an ObservableCollection, a bound grid shows the new row as it is added. The info
            // object is wrapped without copying.
            this.Model.VersionInfos.Add(
                new DisplayVersionInfo(info));
        }
    }
}
