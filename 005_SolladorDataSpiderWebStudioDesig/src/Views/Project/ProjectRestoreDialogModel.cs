namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using Sollador.DataSpider.WebStudio.Models.Project;
    using Sollador.DataSpider.WebStudio.Views.Util;

    /// <summary>
    /// 프로젝트 복원 대화창 모델
    /// </summary>
    public class ProjectRestoreDialogModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 버전 코멘트
        /// </summary>
        private string comment;

        /// <summary>
        /// This is null when the selected version has no labels. The dialog never stores an empty
        /// array here.
        /// </summary>
        private string[] labels;


        /// <summary>
        /// 프로젝트 버전들을 가져옵니다. or 설정합니다.
        /// </summary>
        public ObservableCollection<DisplayProjectVersionInfo> VersionInfos
        {
            get { return projectVersions; }
            // Replacing the collection raises a notification. Items added to an existing
            // collection are announced by ObservableCollection itself.
            set
            {
                projectVersions = value;
                this.NotifyPropertyChanged("VersionInfos");
            }
        }

        /// <summary>
        /// Comment를 가져옵니다.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                comment = value;
                // Notification is raised on every set, even when the value is unchanged.
                NotifyPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Labels를 가져옵니다.
        /// </summary>
        public string[] Labels
        {
            get
            {
                return labels;
            }

            set
            {
                labels = value;
                NotifyPropertyChanged("Labels");
            }
        }

        /// <summary>
        /// 프로젝트 버전 데이터를 채운다.
        /// </summary>
        private ObservableCollection<DisplayProjectVersionInfo> projectVersions = new ObservableCollection<DisplayProjectVersionInfo>();

        /// <summary>
        /// PropertyChanged 이벤트.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {};

        /// <summary>
        /// PropertyChanged 이벤트를 호출합니다.
        /// </summary>
        /// <param name="propertyName">속성명</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // PropertyChanged starts as an empty handler, so no null check is needed.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
