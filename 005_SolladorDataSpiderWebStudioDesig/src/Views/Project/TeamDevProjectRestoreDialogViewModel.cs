namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    using System.ComponentModel;
    using Sollador.DataSpider.WebStudio.Models.Project;
    using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Sollador.DataSpider.Framework.Util;

    /// <summary>
    /// 팀개발에서 과거시점 복원 대화창 보기 모델
    /// </summary>
    public class TeamDevProjectRestoreDialogViewModel
    {
        /// <summary>
        /// "완료" 명령을 가져오거나 설정합니다.
        /// </summary>
        public SimpleCommand CompleteCommand { get; set; }

        /// <summary>
        /// "취소" 명령을 가져오거나 설정합니다.
        /// </summary>
        public SimpleCommand CancelCommand { get; set; }

        /// <summary>
        /// This is the Version string of the selected row, or null when nothing is selected. Only
        /// the dialog sets it.
        /// </summary>
        public string SelectedVersion { get; set; }

        /// <summary>
        /// "복원 대화 창" 모델을 가져옵니다.
        /// </summary>
        public ProjectRestoreDialogModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// The model is created with the view model and never replaced, so bindings to Model stay
        /// attached.
        /// </summary>
        readonly private ProjectRestoreDialogModel model = new ProjectRestoreDialogModel();


    }
}
