using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// "restore" dialog view 모델을 제공한다.
    /// </summary>
    public class RestoreDialogModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Header label
        /// </summary>
        private readonly string header;

        /// <summary>
        /// Title label
        /// </summary>
        private readonly string title;

        /// <summary>
        /// Message text
        /// </summary>
        private readonly string message;

        /// <summary>
        /// Icon image source
        /// </summary>
        private readonly string iconSource;

        /// <summary>
        /// The collection starts empty but non-null, so AddVersionInfo can append before anything
        /// replaces it.
        /// </summary>
        private ObservableCollection<DisplayVersionInfo> projectVersions = new ObservableCollection<DisplayVersionInfo>();

        /// <summary>
        /// Initializes a new Model for the "restore" dialog view
        /// with the specified header, title, message and icon source.
        /// </summary>
        /// <param name="header"> header text to include in alert dialog view</param>
        /// <param name="title"> title text to include in alert dialog view</param>
        /// <param name="message"> message text to display when alert dialog is shown</param>
        /// <param name="iconSource">icon Source image to include in alert dialog view</param>
        public RestoreDialogModel(string header, string title, string message, string iconSource)
        {
            // These four values are readonly and raise no change notification, so the view reads
            // them once at binding.
            this.header = header;
            this.title = title;
            this.message = message;
            this.iconSource = iconSource;    
        }

        /// <summary>
        /// Gets header label.
        /// </summary>
        public string Header
        {
            get { return header; }
        }

        /// <summary>
        /// Gets title label.
        /// </summary>
        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// Gets message text.
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Gets icon Image source.
        /// </summary>
        public string IconSource
        {
            get { return iconSource; }
        }

        /// <summary>
        /// Gets or sets the value of ProjectVersions.
        /// </summary>
        public ObservableCollection<DisplayVersionInfo> VersionInfos
        {
            get { return projectVersions; }
            set 
            { 
                // A new collection detaches rows added to the old one. Assigning null makes later
                // AddVersionInfo calls throw.
                projectVersions = value;
                this.NotifyPropertyChanged("VersionInfos");
            }
        }

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // PropertyChanged starts as an empty handler and cannot be reset from outside, so it
            // is never null here.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
