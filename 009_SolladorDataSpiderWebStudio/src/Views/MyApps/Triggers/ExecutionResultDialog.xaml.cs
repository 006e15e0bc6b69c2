/*
 * Shows the outcome of an immediate task execution in a modal dialog. The constructor wraps the
 * given ExecutionResult in a view model that becomes the DataContext, Show hands the dialog to
 * DialogUtil for modal display over a parent panel, and the OK button closes it. The view model
 * copies the result's fields once and uses IsSucceeded to choose the icon, the message, and
 * whether the error or the output section is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
    public partial class ExecutionResultDialog
    {
        /// <summary>
        /// ExecutionResultDialog 생성자입니다.
        /// </summary>
        /// <param name="result">즉시실행 결과</param>
        public ExecutionResultDialog(ExecutionResult result) {
            InitializeComponent();

            // A null result fails the view model's assertion, so the dialog cannot be built
            // without one.
            DataContext = new ExecutionResultViewModel(result);
        }

        /// <summary>
        /// 실행결과 팝업창을 애플리케이션의 모달 창으로 표시합니다.
        /// </summary>
        /// <param name="owner">팝업창을 표시할 부모 요소</param>
        public void Show(Panel owner) {
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e) {
            Close();
        }
    }

    /// <summary>
    /// Plain snapshot of one result for binding; its properties raise no change notification, so
    /// assigning them after construction does not refresh the dialog.
    /// </summary>
    public class ExecutionResultViewModel
    {
        public ExecutionResultViewModel(ExecutionResult result) {
            Assert.NotNull(result, "ExecutionResult");
            
            ImageUri = result.IsSucceeded ? "/WebStudio.Studio;component/Images/ScriptSuccess_large.png" : "/WebStudio.Studio;component/Images/ScriptError_large.png";
            ResultMessage = result.IsSucceeded ? MyTriggersStrings.ExecutionResultDialogSuccessMessage : MyTriggersStrings.ExecutionResultDialogFailureMessage;
            TriggerName = result.TriggerName;
            ExitStatus = result.ExitStatus;
            Service = result.Service;
            Script = result.Script;
            ExecutionId = result.ExecutionId;

            // Only one branch's data is copied: on success Failure stays null and on failure
            // Outputs stays null, and the Visibility pair hides whichever section would be empty.
            if (result.IsSucceeded) {
                ErrorVisibility = Visibility.Collapsed;
                OutputVisibility = Visibility.Visible;
                Outputs = result.Outputs;
            } else {
                ErrorVisibility = Visibility.Visible;
                OutputVisibility = Visibility.Collapsed;
                Failure = result.Failure;
            }
        }

        public string ImageUri { get; set; }
        public string ResultMessage { get; set; }
        public string TriggerName { get; set; }
        public int ExitStatus { get; set; }
        public string Service { get; set; }
        public string Script { get; set; }
        public string ExecutionId { get; set; }
        public Visibility ErrorVisibility { get; set; }
        public Visibility OutputVisibility { get; set; }
        public string Failure { get; set; }
        public ScriptOutput[] Outputs { get; set; }
    }
}
