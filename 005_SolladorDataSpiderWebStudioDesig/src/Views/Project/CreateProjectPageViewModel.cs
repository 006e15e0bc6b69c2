using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// View model for the first wizard page. It also decides which later pages exist, and it
    /// reports project-name errors through INotifyDataErrorInfo so the bound text box can show
    /// them.
    /// </summary>
    public class CreateProjectPageViewModel : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyDataErrorInfo
    {
        #region 필드
        // 초기 프로젝트 이름 로딩 여부
        private bool initialized;

        // 프로젝트 이름
        private string projectName;

        // 저장소에 공유하여 저장하기
        private bool shareProject;

        // DataSpider 스크립트 생성하기
        private bool createScript;

        // 프로젝트 명 관련 에러메세지
        private string projectNameErrorMessage;

        // 프로젝트 생성과 관련된 마법사 창
        private readonly WizardDialog wizard;

        // 첫 번째 프로젝트 생성 화면
        private readonly CreateProjectPage createProjectPage;

        // 두 번째 작업 영역 설정 화면
        private readonly SharingProjectPage sharingProjectPage;

        // 세 번째 스크립트 생성 화면
        private readonly CreateScriptPage createScriptPage;

        // 작업 영역 설정 화면 뷰모델
        private readonly SharingProjectPageViewModel sharingProjectViewModel;

        // 저장소에 공유하여 저장하기 옵션 표시 유무
        private readonly System.Windows.Visibility shareProjectCheckBoxVisibility;

        private readonly IProjectService projectService;
        #endregion

        /// <summary>
        /// 속성 값이 변경될 때 발생하는 이벤트.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// 오류 메시지가 변경될 때 발생하는 이벤트.
        /// </summary>
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public CreateProjectPageViewModel(WizardDialog wizard, CreateProjectPage createProjectPage, SharingProjectPage sharingProjectPage, CreateScriptPage createScriptPage, SharingProjectPageViewModel sharingProjectViewModel)
        {
            this.wizard = wizard;
            this.createProjectPage = createProjectPage;
            this.sharingProjectPage = sharingProjectPage;
            this.createScriptPage = createScriptPage;
            this.sharingProjectViewModel = sharingProjectViewModel;
            // Repository availability is read once, so the share option's visibility does not
            // change while this page is open.
            this.shareProjectCheckBoxVisibility = this.IsRepositoryAvailable ? Visibility.Visible : Visibility.Collapsed;

            this.projectService = StudioContext.GetService<IProjectService>();

            // Binding source 값이 바뀔 때, Check Box의 checked 상태가 바뀔 때 (Direct, OnLostFocus, OnPropertyChanged 방식 모두 해당)
            this.createProjectPage.ProjectNameTextBox.TextChanged += TextBoxInputHelper.NewHandler();

            var GetExistedProjectNames = ShareProject
                    ? new Action<string[]>(names =>
                    {
                        // Suggests a default name next to the existing names. The name is assigned
                        // before initialized is set, so this assignment does not run validation.
                        ProjectName = new NamingManager(names).NewName(ProjectStrings.DefaultProjectName);

                        //GetExistedProjectNames가 마무리되었는지 추적하기 위함 (Save Task가 반복됨)
                        this.initialized = true;
                    })
                    : new Action<string[]>(names =>
                    {
                        ProjectName = new NamingManager(names).NewName(ProjectStrings.DefaultProjectName);

                        //GetExistedProjectNames가 마무리되었는지 추적하기 위함 (Save Task가 반복됨)
                        this.initialized = true;
                    });

            if (ShareProject)
            {
                // 기본값으로 저장소 프로젝트 명을 제안한다.
                this.projectService.GetShareProjectNames(GetExistedProjectNames);
            }
            else
            {
                // 기본값으로 홈 프로젝트 명을 제안한다.
                this.projectService.GetHomeProjectNames(GetExistedProjectNames);
            }

            // DataSpider 스크립트 생성하기 기본 선택.
            this.CreateScript = true;
        }

        #region ViewModel

        /// <summary>
        /// 프로젝트 명.
        /// </summary>
        public string ProjectName
        {
            get { return this.projectName; }
            set
            {
                this.projectName = value;

                // Keeps the sharing page's project name the same as the name typed on this page.
                sharingProjectViewModel.ProjectName = value;
                this.NotifyPropertyChanged("ProjectName");

                ValidateProjectNameTextBox();
            }
        }

        /// <summary>
        /// 저장소에 공유하여 저장하기 옵션 표시 유무.
        /// </summary>
        public System.Windows.Visibility ShareProjectCheckBoxVisibility
        {
            get
            {
                return this.shareProjectCheckBoxVisibility;
            }
        }

        /// <summary>
        /// 저장소에 공유하여 저장하기 옵션 Enabled 유무
        /// </summary>
        public bool ShareProject
        {
            get { return this.shareProject; }
            set
            {
                this.shareProject = value;
                this.NotifyPropertyChanged("ShareProject");

                // Toggling sharing adds or removes the sharing page. It also changes the duplicate
                // check, which looks at shared projects or home projects depending on this flag.
                this.RefreshWizardPageList();
                ValidateProjectNameTextBox();
            }
        }

        /// <summary>
        /// DataSpider 스크립트 생성하기 옵션 Enabled 유무
        /// </summary>
        public bool CreateScript
        {
            get { return this.createScript; }
            set
            {
                this.createScript = value;
                this.NotifyPropertyChanged("CreateScript");

                // Toggling script creation adds or removes the script page. It also decides
                // whether this page ends with Next or Finish.
                this.RefreshWizardPageList();
                ValidateProjectNameTextBox();
            }
        }

        /// <summary>
        /// PropertyChanged 이벤트 핸들러를 호출.
        /// </summary>
        /// <param name="propertyName">속성 이름.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 저장소(Repository) 사용가능 여부.
        /// </summary>
        private bool IsRepositoryAvailable
        {
            get
            {
                // The repository can be used only when the studio reports it as available and the
                // license is not the Standalone package.
                return StudioContext.IsRepositoryAvailable && LicenseInfo.Type != LicensePackageType.Standalone;
            }
        }
        #endregion

        #region ValidateWithIDataErrorInfo

        /// <summary>
        /// 프로젝트명 텍스트 컨트롤 유효성 검사.
        /// </summary>
        private void ValidateProjectNameTextBox()
        {
            // Validation is skipped until the existing-name callback has run. This stops the
            // constructor's property assignments from checking or focusing the still-unset name.
            if (this.initialized)
            {
                this.ValidateNewName(this.ProjectName);
                // This runs before the asynchronous duplicate check returns, so the buttons first
                // reflect the previous error state. The callback updates them again.
                this.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 모든 명령 실행 가능 여부를 통지.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // When another page follows, only Next is offered. When this is the only page, Finish
            // ends the wizard here.
            if (this.ShareProject || this.CreateScript)
            {
                this.createProjectPage.IsFinishEnabled = false;
                this.createProjectPage.IsNextEnabled = this.IsNameValid;
            }
            else
            {
                this.createProjectPage.IsFinishEnabled = this.IsNameValid;
                this.createProjectPage.IsNextEnabled = false;
            }

            if (!this.IsNameValid)
            {
                this.createProjectPage.ProjectNameTextBox.Focus();
            }
        }

        /// <summary>
        /// 이름 유효 여부.
        /// </summary>
        private bool IsNameValid
        {
            // Validity depends only on ProjectNameErrorMessage being null.
            get { return !HasErrors; }
        }

        /// <summary>
        /// 새로운 이름의 유효성 검사.
        /// </summary>
        /// <param name="value">프로젝트 이름.</param>
        private void ValidateNewName(string value)
        {
            // An empty or whitespace name is rejected before the file-name rules and the server
            // round trip.
            if (string.IsNullOrWhiteSpace(value))
            {
                this.ProjectNameErrorMessage = ProjectStrings.ProjectNameRequiredErrorMessage;
                return;
            }

            var result = FileNameValidator.ValidateFileName(value);
            // ValidationResult.Success is null, so any non-null result carries an error message.
            if (result != System.ComponentModel.DataAnnotations.ValidationResult.Success)
            {
                this.ProjectNameErrorMessage = result.ErrorMessage;
                return;
            }

            // '프로젝트명'과 '공유 프로젝트 생성 여부'를 넘겨주면,
            // 프로젝트명과 일치하는 프로젝트가 있는지 검사.
            this.projectService.GetProjectExistsAsync(value, this.ShareProject, projectExists =>
            {
                // A reply for a name that is no longer in the box is ignored.
                if (value != this.ProjectName)
                {
                    return;
                }

                if (projectExists)
                {
                    // The shared or home message is chosen from ShareProject as it is when the
                    // reply arrives, not when the request was sent.
                    string message = this.ShareProject
                        ? ProjectStrings.ProjectNameDuplicateSharedProjectErrorMessage
                        : ProjectStrings.ProjectNameDuplicateNonSharedProjectErrorMessage;

                    this.ProjectNameErrorMessage = message;
                }
                else
                {
                    // Clearing the message to null is what makes HasErrors false.
                    this.ProjectNameErrorMessage = null;
                }
                this.RaiseCanExecuteChanged();
            }); // end of projectService.GetProjectExistsAsync
        }

        /// <summary>
        /// 마법사 창의 페이지 목록을 Refresh한다.
        /// </summary>
        private void RefreshWizardPageList()
        {
            // The page list is rebuilt from scratch each time, always in the order create,
            // sharing, script.
            this.wizard.RemoveAll();
            this.wizard.Append(this.createProjectPage);

            if (this.ShareProject)
            {
                // The sharing page ends the wizard with Finish unless the script page follows it.
                this.sharingProjectPage.IsNextEnabled = this.CreateScript;
                this.sharingProjectPage.IsFinishEnabled = !this.CreateScript;
                this.wizard.Append(this.sharingProjectPage);
            }
            if (this.CreateScript)
            {
                this.wizard.Append(this.createScriptPage);
            }
        }

        /// <summary>
        /// 프로젝트 명 관련 에러 메세지 Setter, Getter, NotifyPropertyChanged
        /// </summary>
        public string ProjectNameErrorMessage
        {
            get { return this.projectNameErrorMessage; }
            set
            {
                this.projectNameErrorMessage = value;
                // ErrorsChanged is raised even when the message is unchanged, so the binding
                // always re-reads GetErrors for ProjectName.
                this.ErrorsChanged(this, new System.ComponentModel.DataErrorsChangedEventArgs("ProjectName"));
            }
        }

        /// <summary>
        /// ProjectName에 대한 오류 메시지 목록을 가져온다.
        /// </summary>
        /// <param name="propertyName">프로퍼티 이름.</param>
        /// <returns>유효성 검사 결과.</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // At most one message is returned. Any other property name gets an empty sequence.
            if (propertyName == "ProjectName" && this.HasErrors)
            {
                yield return ProjectNameErrorMessage;
            }
        }

        /// <summary>
        /// 에러 존재 여부.
        /// </summary>
        public bool HasErrors
        {
            get { return ProjectNameErrorMessage != null; }
        }
        #endregion
    }
}
