using System;
using System.Windows.Input;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// 이름 바꾸기 완료(확인) 명령 구현
    /// </summary>
    public class CompleteCommand : ICommand
    {
        /// <summary>
        /// 명세에 따른 CanExecuteChanged 이벤트 구현
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 뷰 모델
        /// </summary>
        private readonly ProjectRenameDialogViewModel viewModel;

        /// <summary>
        /// CompleteCommand 생성
        /// </summary>
        /// <param name="viewModel">뷰 모델</param>
        public CompleteCommand(ProjectRenameDialogViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// 명세에 따른 Execute 구현
        /// </summary>
        /// <param name="parameter">(사양에 따라 사용하지 않음)</param>
        public void Execute(object parameter)
        {
            // The parameter is ignored and CanExecute is not checked again here. Only the bound
            // control's enabled state guards the call.
            this.viewModel.ExecuteRenameProject();
        }

        /// <summary>
        /// 명세에 따른 CanExecute 구현
        /// </summary>
        /// <param name="parameter">(사양에 따라 사용하지 않음)</param>
        /// <returns>CanExecute 속성</returns>
        public bool CanExecute(object parameter)
        {
            // The view model's flag is read on every call. The UI reads it again only when
            // RaiseCanExecuteChanged fires.
            return this.viewModel.CanExecute;
        }

        /// <summary>
        /// 명령의 CanExecute가 다시 계산될 때 활성화되면 호출하십시오.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // The event has no default handler, so it is null until something subscribes.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
