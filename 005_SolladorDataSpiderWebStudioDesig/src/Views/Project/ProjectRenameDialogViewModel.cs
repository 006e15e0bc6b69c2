using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;
using System.Windows.Input;
using System.ComponentModel.DataAnnotations;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// 프로젝트 이름 바꾸기 대화 조각 뷰 모델
    /// </summary>
    public class ProjectRenameDialogViewModel : DesignerBaseViewModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Delegate to implement RenameCompleted event
        /// </summary>
        /// <param name="sender">An object that invokes RenameCompleted event</param>
        /// <param name="e">Event information for the RenameCompletedEventArgs </param>
        public delegate void RenameCompletedEventHandler(object sender, RenameCompletedEventArgs e);

        /// <summary>
        /// 이름 변경이 완료되었을 때 발생되는 이벤트.
        /// </summary>
        public event RenameCompletedEventHandler RenameCompleted;

        /// <summary>
        /// 검증 오류가 변경되었을 때 발생되는 이벤트.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, e) => { };

        /// <summary>
        /// Dialog
        /// </summary>
        private readonly ProjectRenameDialog dialog;

        /// <summary>
        /// Complete command
        /// </summary>
        private readonly CompleteCommand completeCommand;

        /// <summary>
        /// Project to rename
        /// </summary>
        private readonly ProjectModel project;

        /// <summary>
        /// to rename my name in new name of dialog
        /// </summary>
        private string newName;

        /// <summary>
        /// Error message
        /// </summary>
        private string projectNameErrorMessage;

        /// <summary>
        /// can execute to complete command
        /// </summary>
        private bool canExecute;

        /// <summary>
        /// ViewModel을 초기화합니다.
        /// </summary>
        /// <param name="context">DesignerContext</param>
        /// <param name="dialog">ProjectRenameDialog</param>
        /// <param name="project">the project to rename</param>
        public ProjectRenameDialogViewModel(DesignerContext context, ProjectRenameDialog dialog, ProjectModel project)
            : base(context)
        {
            this.dialog = dialog;
            this.project = project;
            // The name starts empty without running validation, so no error shows until the user
            // types, while Complete stays disabled.
            this.newName = string.Empty; 

            this.dialog.NewNameTextBox.TextChanged += TextBoxInputHelper.NewHandler();

            this.completeCommand = new CompleteCommand(this);
            // This must follow the creation of completeCommand, because the CanExecute setter
            // calls completeCommand.RaiseCanExecuteChanged.
            this.CanExecute = false;
        }

        /// <summary>
        /// 이름 변경 완료 명령
        /// </summary>
        public ICommand CompleteCommand
        {
            get { return this.completeCommand; }
        }

        /// <summary>
        /// 새 프로젝트 명
        /// </summary>
        public string NewName
        {
            get
            {
                return this.newName;
            }

            set
            {
                // The value is stored before validation runs. The duplicate check ends in a
                // callback, so the error and CanExecute may change after this setter returns.
                this.newName = value;
                ValidateNewName(value);
                NotifyPropertyChanged("NewName");
            }
        }

        /// <summary>
        /// 완료 가능 속성
        /// </summary>
        internal bool CanExecute
        {
            get
            {
                return this.canExecute;
            }

            set
            {
                this.canExecute = value;

                //명령 CanExecute 갱신
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 새 프로젝트 이름 오류 메시지
        /// </summary>
        private string ProjectNameErrorMessage
        {
            get
            {
                return this.projectNameErrorMessage;
            }

            set
            {
                this.projectNameErrorMessage = value;
                // ErrorsChanged is raised on every assignment, even with the same message, so the
                // binding asks GetErrors again. It starts as an empty handler and is never null.
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs("NewName"));
            }
        }


        /// <summary>
        /// Returns the Errors in validation-related rules.
        /// </summary>
        /// <param name="propertyName">Name of the property with errors</param>
        /// <returns>Error message collection</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // This yields nothing while the message is null, since HasErrors only tests for a
            // non-null message.
            if (propertyName == "NewName" && this.HasErrors)
            {
                yield return this.ProjectNameErrorMessage;
            }
        }

        /// <summary>
        /// Returns whether a validation-related error exists
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this.projectNameErrorMessage != null;
            }
        }

        /// <summary>
        /// 프로젝트 이름 바꾸기 완료
        /// </summary>
        internal void ExecuteRenameProject()
        {
            // RenameCompleted is raised only when the service invokes the callback, and it carries
            // the project the service passes back.
            IWorkspaceService workspaceService = this.DesignerContext.GetService<IWorkspaceService>();
            workspaceService.RenameOpenedProjectAsync(this.project, this.NewName, (prj) =>
            {
                if (this.RenameCompleted != null)
                {
                    this.RenameCompleted(this, new RenameCompletedEventArgs {ProjectModel = prj});
                }
            });
        }

        /// <summary>
        /// 명령의 CanExecute 갱신, 명령의 실행 상태가 바뀔 때 마다 호출하여 명령을 수행할지(Enabled) 여부에 대한 판단을 갱신함
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Focus moves only when an error is present. ValidateNewName sets the message before
            // CanExecute, so this test sees the current message.
            this.completeCommand.RaiseCanExecuteChanged();

            if (this.HasErrors)
            {
                this.dialog.NewNameTextBox.Focus();
            }
        }

        /// <summary>
        /// 새 프로젝트 명 검증
        /// </summary>
        /// <param name="value">프로젝트 명</param>
        private void ValidateNewName(string value)
        {
            // 필수값 검증
            if (string.IsNullOrWhiteSpace(value))
            {
                // A null, empty or whitespace name stops here, so the file-name and duplicate
                // checks never see it.
                this.ProjectNameErrorMessage = ProjectStrings.ProjectNameRequiredErrorMessage;
                this.CanExecute = false;
                return;
            }

            // 파일명과 연관 정책 위반 검증
            ValidationResult validationResult = FileNameValidator.ValidateFileName(value);
            if (validationResult != ValidationResult.Success)
            {
                this.ProjectNameErrorMessage = validationResult.ErrorMessage;
                this.CanExecute = false;
                return;
            }

            // 이름 중복 검증
            IProjectService projectService = StudioContext.GetService<IProjectService>();
            // The name is checked together with the project's IsShared flag. Until the callback
            // arrives, the previous error and CanExecute remain.
            projectService.GetProjectExistsAsync(value, this.project.IsShared, (projectExists) =>
            {
                // A result for a name that is no longer current is ignored.
                if (value != this.newName)
                {
                    return;
                }

                if (projectExists)
                {
                    this.ProjectNameErrorMessage = ProjectStrings.ProjectNameDuplicateErrorMessage;
                    this.CanExecute = false;
                    return;
                }

                // The error is cleared before CanExecute is set, so the focus step in
                // RaiseCanExecuteChanged sees no error.
                this.ProjectNameErrorMessage = null;
                this.CanExecute = true;
            });
        }
    }
}
