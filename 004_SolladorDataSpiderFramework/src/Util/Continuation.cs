/*
 * Drives an iterator-based task step by step: Start runs it up to its first yield, and each DoNext
 * resumes it to the next one. The task receives the continuation, so a callback it sets up can
 * call DoNext to resume it.
 */
using System.Collections;

namespace Sollador.DataSpider.Framework.Util
{
  public class Continuation
  {
    private IEnumerator enumerator;

    protected void Start(ContinuableTask task)
    {
      enumerator = task(this);
      enumerator.MoveNext();
    }

    public static void Invoke(ContinuableTask task)
    {
      var continuation = new Continuation();
      continuation.Start(task);
    }

    public static void Invoke<TContinuation>(ContinuableTask task) where TContinuation : Continuation, new()
    {
      var continuation = new TContinuation();
      continuation.Start(task);
    }

    public void DoNext()
    {
      enumerator.MoveNext();
    }
  }
}
