/*
 * Exercises the step-wise helpers. A continuation runs an iterator's first step at once and each
 * later step on DoNext. The async task manager holds queued tasks until it is disposed, then runs
 * them in order, each task calling DoNext to release the next. A task or executor hands a thrown
 * exception to its handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Sollador.DataSpider.Framework.Util;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class ContinuationTests
    {
        private class LogContinuation : Continuation<List<string>>
        {
        }

        [Fact]
        public void ContinuationRunsTheFirstStepAtOnceAndEachNextOnDoNext()
        {
            var log = new List<string>();
            Continuation saved = null;
            // Each yield return null ends a step; the iterator keeps the continuation it is given
            // so the test can advance it.
            IEnumerator Steps(Continuation k)
            {
                saved = k;
                log.Add("1");
                yield return null;
                log.Add("2");
                yield return null;
                log.Add("3");
            }

            // Invoke runs up to the first yield, so only "1" is logged before any DoNext.
            Continuation.Invoke(Steps);
            Assert.Equal(new[] { "1" }, log);
            saved.DoNext();
            saved.DoNext();
            Assert.Equal(new[] { "1", "2", "3" }, log);
        }

        [Fact]
        public void TypedContinuationSeesItsContextFromTheFirstStep()
        {
            var context = new List<string>();
            Continuation<List<string>> saved = null;
            IEnumerator Steps(Continuation<List<string>> k)
            {
                saved = k;
                k.Context.Add("1");
                yield return null;
                k.Context.Add("2");
            }

            // The type argument picks the continuation subclass that is made, and the context is
            // available from the first step.
            Continuation<List<string>>.Invoke<LogContinuation>(Steps, context);
            Assert.IsType<LogContinuation>(saved);
            Assert.Equal(new[] { "1" }, context);
            saved.DoNext();
            Assert.Equal(new[] { "1", "2" }, context);
        }

        [Fact]
        public void AsyncTaskManagerRunsQueuedTasksInOrderOnceDisposed()
        {
            var log = new List<int>();
            var done = new ManualResetEventSlim();
            var manager = new AsyncTaskManager();
            for (int i = 1; i <= 3; i++)
            {
                // The for loop's i is a single shared variable, so without this copy every closure
                // would see 4.
                int n = i;
                manager.BeginInvoke(() =>
                {
                    log.Add(n);
                    if (n == 3)
                        done.Set();
                    // Each task releases the next with DoNext; without it the queue would stop
                    // after task 1.
                    manager.DoNext();
                });
            }

            // Nothing runs while the manager is still open.
            Assert.Empty(log);
            manager.Dispose();
            // The timeout makes a stalled queue fail the test instead of hanging it.
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { 1, 2, 3 }, log);
        }

        [Fact]
        public void AFailingAsyncTaskReportsFailureToItsHandler()
        {
            Exception caught = null;
            var task = new AsyncTask(() => throw new InvalidOperationException("boom"), e => caught = e);

            // Execute returns false for a failed task after passing the exception to the handler.
            Assert.False(task.Execute());
            Assert.Equal("boom", caught.Message);
        }

        [Fact]
        public void ExecutorHandsAFailureToItsHandlerAndGoesOn()
        {
            var executor = new Executor();
            var log = new List<int>();
            Exception caught = null;
            var done = new ManualResetEventSlim();

            executor.BeginInvoke(() => log.Add(1));
            // This failure goes to its handler, and the executor still runs the third task.
            executor.BeginInvoke(() => throw new InvalidOperationException("boom"), e => caught = e);
            executor.BeginInvoke(() =>
            {
                log.Add(3);
                done.Set();
            });

            Assert.True(done.Wait(5000));
            // Queuing after Interrupt must not throw, and the empty action adds nothing to the
            // log.
            executor.Interrupt();
            executor.BeginInvoke(() => { });

            Assert.Equal(new[] { 1, 3 }, log);
            Assert.Equal("boom", caught.Message);
        }
    }
}
