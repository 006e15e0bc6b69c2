/*
 * Runs queued tasks one at a time, in FIFO order, on a single background thread that the
 * constructor creates and starts. BeginInvoke enqueues under a lock on the queue and pulses the
 * worker. The worker dequeues under the same lock and waits while the queue is empty, then runs
 * each task outside the lock so callers are never blocked by a running task. A task's exceptions
 * go to its HandleException, and the task is disposed afterwards in either case. Interrupt clears
 * the running flag so the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Sollador.DataSpider.Framework.Util
{
    public class Executor
    {
        /// <summary>
        /// The queue is also the monitor object for both locking and Wait/Pulse signalling.
        /// </summary>
        private readonly Queue<ExecutionTask> taskQueue = new Queue<ExecutionTask>();
        private readonly Thread workerThread;
        /// <summary>
        /// Interrupt writes this flag under the lock, and the worker loop reads it at the top of
        /// each pass.
        /// </summary>
        private bool running;

        public Executor()
        {
            workerThread = new Thread(() =>
                                          {
                                              running = true;
                                              while (running)
                                              {
                                                  ExecutionTask task = null;
                                                  lock (taskQueue)
                                                  {
                                                      if (taskQueue.Count > 0)
                                                          task = taskQueue.Dequeue();
                                                      else
                                                          Monitor.Wait(taskQueue);
                                                  }
                                                  if (task != null)
                                                  {
                                                      try
                                                      {
                                                          // Run is called after the lock is released, so new
                                                          // tasks can be queued while this one is executing.
                                                          task.Run();
                                                      }
                                                      catch (Exception e)
                                                      {
                                                          task.HandleException(e);    
                                                      }
                                                      finally
                                                      {
                                                          // Dispose sits in finally, so it runs after both a
                                                          // successful Run and a handled exception.
                                                          task.Dispose();
                                                      }
                                                  }
                                              }
                                          });
            workerThread.Start();
        }

        /// <summary>
        /// Wraps the delegate in an ActionTask; when exceptionHandler is null, failures go to
        /// UserNotification.Error.
        /// </summary>
        public void BeginInvoke(Action action, Action<Exception> exceptionHandler = null)
        {
            BeginInvoke(new ActionTask(action, exceptionHandler));
        }

        public void BeginInvoke(ExecutionTask task)
        {
            lock (taskQueue)
            {
                taskQueue.Enqueue(task);
                // The pulse wakes the worker if it is waiting on an empty queue.
                Monitor.PulseAll(taskQueue);
            }
        }

        /// <summary>
        /// Clears the flag and wakes a waiting worker. The worker stops the next time the loop tests it.
        /// </summary>
        public void Interrupt()
        {
            lock (taskQueue)
            {
                running = false;
                // Once the loop exits, any tasks still queued are never run.
                Monitor.PulseAll(taskQueue);
            }
        }

        private class ActionTask : ExecutionTask
        {
            private Action action;
            private readonly Action<Exception> exceptionHandler;

            public ActionTask(Action action, Action<Exception> exceptionHandler)
            {
                this.action = action;
                this.exceptionHandler = exceptionHandler;
            }

            public void Dispose()
            {
                // The action reference is dropped once the worker is done with the task.
                action = null;
            }

            public void Run()
            {
                action();
            }

            public void HandleException(Exception e)
            {
                // The handler is chosen at construction; the default routes the exception to
                // UserNotification.Error.
                if (exceptionHandler == null)
                    UserNotification.Error(e);
                else
                    exceptionHandler(e);
            }

        }
    }
}
