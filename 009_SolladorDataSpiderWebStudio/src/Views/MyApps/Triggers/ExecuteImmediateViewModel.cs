using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
    /// <summary>
    /// 스케줄 즉시실행용 화면 객체입니다.
    /// </summary>
    public class ExecuteImmediateViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Resolved once in the constructor; every ExecuteTask call goes through this same service.
        /// </summary>
        private readonly ITriggerService triggerService;

        /// <summary>
        /// ExecuteImmediateView 생성자입니다.
        /// </summary>
        /// <param name="context">Studio context</param>
        public ExecuteImmediateViewModel(StudioContext context) : base(context) {
            triggerService = context.GetService<ITriggerService>();
        }

        /// <summary>
        /// 실행대상 Task를 설정합니다.
        /// </summary>
        public Task Task { private get; set; }

        /// <summary>
        /// Task를 실행합니다.
        /// </summary>
        public void ExecuteTask() {
            // Without a task nothing is sent and ExecutionCompleted is never raised, so a caller
            // waiting for the result dialog gets no callback.
            if (Task != null)
                triggerService.ExecuteTask(Task, result => ExecutionCompleted(this, new ExecutionCompletedEventArgs(result)));
        }

        /// <summary>
        /// Task 실행이 완료되면 발생합니다.
        /// </summary>
        public event System.EventHandler<ExecutionCompletedEventArgs> ExecutionCompleted = (sender, e) => { };
    }

    /// <summary>
    /// 즉시실행 완료 시 발생하는 이벤트의 EventArgs입니다.
    /// </summary>
    public class ExecutionCompletedEventArgs : System.EventArgs
    {
        private readonly ExecutionResult result;

        /// <summary>
        /// ExecutionCompletedEventArgs 생성자입니다.
        /// </summary>
        /// <param name="result">즉시실행 결과</param>
        public ExecutionCompletedEventArgs(ExecutionResult result) {
            this.result = result;
        }

        /// <summary>
        /// 즉시실행 결과를 가져옵니다.
        /// </summary>
        public ExecutionResult Result {get {return result;}}
    }
}
