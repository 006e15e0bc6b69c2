/*
 * Runs an action through ThreadUtil.InvokeInMainThread and blocks the calling thread until DoNext
 * signals that the action's work is finished. The action, or code it starts, has to call DoNext. A
 * thrown exception goes to the optional handler and releases the wait itself, and Execute then
 * returns false.
 */
using System;
using System.Threading;
using System.Windows;

namespace Sollador.DataSpider.Framework.Util
{
  public class AsyncTask
  {
    private readonly Action action;
    private readonly Action<Exception> exceptionHandler;
    private readonly ManualResetEvent manualResetEvent = new ManualResetEvent(false);

    public AsyncTask(Action action, Action<Exception> exceptionHandler = null)
    {
      this.action = action;
      this.exceptionHandler = exceptionHandler;
    }

    public void DoNext()
    {
      manualResetEvent.Set();
    }

    public bool Execute()
    {
      var hasError = false;

      ThreadUtil.InvokeInMainThread(() =>
      {
        try
        {
          action();
        }
        catch (Exception exception)
        {
          if (exceptionHandler != null)
            exceptionHandler(exception);
          hasError = true;
          DoNext();
        }
      });
      // The event is never reset, so once released it lets any later Execute on the same task pass
      // straight through.
      manualResetEvent.WaitOne();

      return !hasError;
    }
  }
}
