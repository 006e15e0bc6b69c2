using System;
using System.Collections.Concurrent;
using System.Threading;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Xunit;

namespace WebStudio.Tests.Shell
{
    /// <summary>
    /// A thread that plays the application's UI thread: the work posted to it runs there one piece
    /// after another, and a server call started there completes there, as in the program (the
    /// command queue expects its callers on one thread).
    /// </summary>
    public sealed class MainThread : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private Exception failure;

        public MainThread()
        {
            new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { failure = failure ?? e; }
                }
            }) { IsBackground = true }.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            work.Add(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>Starts a call on this thread and waits for its callback.</summary>
        public T Await<T>(Action<Action<T>> call)
        {
            T value = default(T);
            var done = new ManualResetEventSlim(false);
            work.Add(() => call(v => { value = v; done.Set(); }));
            bool answered = done.Wait(20000);
            Assert.Null(failure);
            Assert.True(answered);
            return value;
        }

        /// <summary>
        /// Waits until every queued command has been answered and handled. The wait is asked
        /// again each second: a command that another thread finishes while the wait is being
        /// registered can leave a registration that is never called.
        /// </summary>
        public void Drain()
        {
            for (int i = 0; i < 20; i++)
            {
                var done = new ManualResetEventSlim(false);
                work.Add(() => CommandUtil.InvokeAfterAllCommandFinished(done.Set));
                if (done.Wait(1000))
                {
                    return;
                }
            }
            Assert.Fail("The commands were not all answered.");
        }

        /// <summary>Logs in as alice and starts her session, as the login page does.</summary>
        public StudioContext Login()
        {
            DSUser user = Await<DSUser>(done => LoginManager.Instance.Login("alice", "secret", "en", (result, u) => done(u)));
            Assert.NotNull(user);
            StudioContext context = null;
            Exception error = Await<Exception>(done => context = new StudioContext(null, user, done));
            Assert.Null(error);
            return context;
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }
    }
}
