/*
 * Collects AsyncTasks and, when disposed, runs them one after another on a new thread, each
 * waiting for its DoNext before the next starts. Dispose returns at once, and the first failing
 * task ends the run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Sollador.DataSpider.Framework.Util
{
  public class AsyncTaskManager : IDisposable
  {
    private readonly List<AsyncTask> taskList = new List<AsyncTask>();
    private AsyncTask currentTask;

    public void BeginInvoke(Action action, Action<Exception> exceptionHandler = null)
    {
      BeginInvoke(new AsyncTask(action, exceptionHandler));
    }

    public void BeginInvoke(AsyncTask task)
    {
      taskList.Add(task);
    }

    /// <summary>
    /// Forwards to the task now executing; currentTask stays null until Dispose's thread has begun
    /// the first task.
    /// </summary>
    public void DoNext()
    {
      currentTask.DoNext();
    }

    public void Dispose()
    {
      new Thread(() =>
      {
        foreach (var task in taskList)
        {
          currentTask = task;
          if (!task.Execute())
            return;
        }
      }).Start();
    }
  }
}
