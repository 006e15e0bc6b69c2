/*
 * Sends the client's HTTP requests one at a time in the order they are submitted, and keeps track
 * of every request whose result handler has not yet returned. PutRequestTask records a task as
 * outstanding, then either sends it at once or queues it behind the request already in flight.
 * Each response first starts the next queued request, then hands the result to the handler, on the
 * main thread if the request was made there. When the last outstanding handler returns,
 * CommandFinished fires and runs the actions that InvokeAfterAllCommandFinished deferred. A single
 * Mutex guards the queue, the outstanding list, the sending flag and the event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    /// <summary>
    /// Single-instance executor reached only through its static methods; the private constructor
    /// leaves Self as the only instance.
    /// </summary>
    public class CommandExecutor {
        private static readonly CommandExecutor Self = new CommandExecutor();
        private static readonly object Mutex = new object();

        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check; handlers
        /// subscribed by InvokeAfterAllCommandFinished remove themselves after one run.
        /// </summary>
        private static event EventHandler CommandFinished = delegate { };

        /// <summary>
        /// Tasks that are waiting to be sent while another request is in flight, kept in FIFO
        /// order.
        /// </summary>
        private readonly Queue<RequestTask> sendingRequestTaskQueue = new Queue<RequestTask>();
        /// <summary>
        /// Every task from submission until its result handler returns, so a queued task is in both
        /// collections at once.
        /// </summary>
        private readonly List<RequestTask> receivingRequestTaskList = new List<RequestTask>();

        /// <summary>
        /// True from the first send until a completion finds the queue empty; while it is true, new
        /// tasks are queued instead of sent.
        /// </summary>
        private bool requestSending;

        private CommandExecutor() {
        }

        /// <summary>
        /// Reads the list without taking its own lock; every caller shown already holds Mutex.
        /// </summary>
        private static bool IsProcessing {
            get { return Self.receivingRequestTaskList.Count > 0; }
        }

        /// <summary>
        /// 現在進行中のCommandLink処理が終了した後でactionを呼び出す。
        /// 
        /// 重要: アクションは別スレッド(WebClientのスレッド)で実行されることがある。
        /// </summary>
        /// <param name="action"></param>
        public static void InvokeAfterAllCommandFinished(Action action) {
            // Holding the lock keeps the check and the subscription together. The completion
            // path raises the event while holding the same lock.
            lock (Mutex) {
                // With nothing outstanding, the action runs at once on the caller's thread, still
                // inside the lock.
                if (IsProcessing) {
                    // The one-element array lets the lambda reach its own delegate, so it can
                    // unsubscribe after its single run.
                    EventHandler[] handler = new EventHandler[1];
                    handler[0] = (sender, args) => {
                        action();
                        CommandFinished -= handler[0];
                    };
                    CommandFinished += handler[0];
                } else {
                    action();
                }
            }
        }

        public static void PostAync(Uri uri, string data, Action<ResultInfo> resultHandler) {
            Self.PutRequestTask(new RequestTask(uri, data, resultHandler));
        }

        public static void GetAsync(Uri uri, Action<ResultInfo> resultHandler) {
            Self.PutRequestTask(new RequestTask(uri, resultHandler));
        }

        /// <summary>
        /// Called under Mutex from NotifyResultReceived, so deferred actions run on the thread that
        /// finished the last handler, with the lock held.
        /// </summary>
        private void CheckCommandFinished() {
            if (!IsProcessing) {
                CommandFinished(this, EventArgs.Empty);
            }
        }

        private void PutRequestTask(RequestTask task) {
            lock (Mutex) {
                // The task is counted as outstanding before it is sent, so IsProcessing is already
                // true for a request that has not left yet.
                receivingRequestTaskList.Add(task);

                if (!requestSending) {
                    SendRequest(task);
                } else {
                    sendingRequestTaskQueue.Enqueue(task);
                }
            }
        }

        private void SendRequest(RequestTask task) {
            requestSending = true;
            // The completion callback takes Mutex and either sends the next queued task or clears
            // the flag. Because Monitor locks are reentrant, calling SendRequest again while
            // holding the lock is allowed.
            task.SendRequest(() => {
                lock (Mutex) {
                    if (sendingRequestTaskQueue.Count > 0) {
                        SendRequest(sendingRequestTaskQueue.Dequeue());
                    } else {
                        requestSending = false;
                    }
                }
            });
        }

        private enum RequestType {
            GET,
            POST
        }

        private class RequestTask {
            private readonly RequestType type;
            private readonly Action<ResultInfo> resultHandler;
            private readonly Uri uri;
            private readonly string data;
            /// <summary>
            /// Captured on the thread that created the task, so a request submitted from the main
            /// thread gets its result back on the main thread.
            /// </summary>
            private readonly bool invokeInMainThread;

            public RequestTask(Uri uri, Action<ResultInfo> resultHandler) {
                this.type = RequestType.GET;
                this.resultHandler = resultHandler;
                this.uri = uri;
                this.data = this.data;
                this.invokeInMainThread = ThreadUtil.IsInMainThread();
            }

            public RequestTask(Uri uri, string data, Action<ResultInfo> resultHandler) {
                this.type = RequestType.POST;
                this.resultHandler = resultHandler;
                this.uri = uri;
                this.data = data;
                this.invokeInMainThread = ThreadUtil.IsInMainThread();
            }

            public void SendRequest(Action gotResponse) {
                // A new WebClient for each request, set up with the shared base address and
                // client-type header.
                WebClient webClient = new WebClient();
                webClient.Encoding = Encoding.UTF8;
                webClient.BaseAddress = CommandUtil.BaseAddress;
                webClient.Headers["X-Client-Type"] = CommandUtil.XClientType;

                switch (type) {
                    case RequestType.GET:
                        webClient.DownloadStringCompleted += (o, a) => {
                            // Starts the next queued request before this result is handled, so a
                            // slow or throwing handler does not hold up the queue.
                            gotResponse();

                            ResultInfo result = a.Error == null
                                ? new ResultInfo(a.Result, null)
                                : new ResultInfo(null, a.Error);

                            Action invoker = () => NotifyResultReceived(result);

                            if (invokeInMainThread)
                                ThreadUtil.InvokeInMainThread(invoker);
                            else
                                invoker();
                        };
                        webClient.DownloadStringAsync(uri);
                        break;

                    case RequestType.POST:
                        webClient.Headers["content-type"] = "text/xml";
                        webClient.UploadStringCompleted += (o, a) => {
                            gotResponse();

                            ResultInfo result = a.Error == null
                                ? new ResultInfo(a.Result, null)
                                : new ResultInfo(null, a.Error);

                            Action invoker = () => NotifyResultReceived(result);

                            if (invokeInMainThread)
                                ThreadUtil.InvokeInMainThread(invoker);
                            else
                                invoker();
                        };
                        webClient.UploadStringAsync(uri, data);
                        break;
                }
            }

            /// <summary>
            /// The finally block removes the task even when the handler throws. Without it the
            /// outstanding count would never reach zero and deferred actions would never run; the
            /// exception still propagates afterwards.
            /// </summary>
            private void NotifyResultReceived(ResultInfo result) {
                try {
                    resultHandler(result);
                } finally {
                    lock (Mutex) {
                        Self.receivingRequestTaskList.Remove(this);
                        Self.CheckCommandFinished();
                    }
                }
            }

        }
    }
}
