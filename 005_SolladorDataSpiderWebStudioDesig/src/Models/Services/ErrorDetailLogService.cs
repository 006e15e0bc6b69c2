/*
 * Collects component failure details from script execution for an error detail view. The
 * constructor subscribes to the execution service. A component that ends with failure info raises
 * FailureInfoAppended, and a message reset raises Reset through Clear. Callers can also append or
 * clear directly.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    /// <summary>
    /// <c>IErrorDetailLogService</c> 에 대한 구현체이다.
    /// </summary>
    public class ErrorDetailLogService : DesignerBaseService, IErrorDetailLogService
    {
        private readonly IScriptExecutionService executionService;

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// before anyone subscribes.
        /// </summary>
        public event EventHandler<FailureInfoEventArgs> FailureInfoAppended = delegate { };
        public event EventHandler Reset = delegate { };


        public ErrorDetailLogService(DesignerContext context, IScriptExecutionService executionService)
            : base(context)
        {
            // Fails fast on null, because the constructor subscribes to this service's events
            // right after.
            Assert.NotNull(executionService, "ScriptExecutionService");
            this.executionService = executionService;
            executionService.MessageReset += OnMessageReset;
            executionService.ComponentEnded += OnComponentEnded;
        }

        #region IErrorDetailLogService 구현

        /// <see cref="IErrorDetailLogService.AppendFailureInfo"/>
        public void AppendFailureInfo(Models.Script.FailureInfo failureInfo)
        {
            FailureInfoAppended(this, new FailureInfoEventArgs(failureInfo));
        }

        /// <see cref="IErrorDetailLogService.Clear()"/>
        public void Clear()
        {
            Reset(this, System.EventArgs.Empty);
        }

        #endregion IErrorDetailLogService 구현

        private void OnMessageReset(object sender, System.EventArgs eventArgs)
        {
            Clear();
        }

        private void OnComponentEnded(object sender, ComponentEndEventArgs componentEndEventArgs)
        {
            // Components that end without failure info add nothing.
            if (componentEndEventArgs.FailureInfo != null)
            {
                AppendFailureInfo(componentEndEventArgs.FailureInfo);
            }
        }
    }
}
