/*
 * Works like Continuation, stepping an iterator-based task through its yields, and adds a Context
 * value of type TType that the task can read. The Invoke overloads differ in whether a context is
 * supplied and which Continuation subclass is created.
 */
using System.Collections;


namespace Sollador.DataSpider.Framework.Util
{

  public class Continuation<TType>
  {
    private IEnumerator enumerator;

    protected void Start(ContinuableTask<TType> task)
    {
      enumerator = task(this);
      enumerator.MoveNext();
    }

    public static void Invoke(ContinuableTask<TType> task)
    {
      var continuation = new Continuation<TType>();
      continuation.Start(task);
    }

    public static void Invoke(ContinuableTask<TType> task, TType context)
    {
      var continuation = new Continuation<TType>();
      // Context is assigned before Start so the task's first step, which runs inside Start,
      // already sees it.
      continuation.Context = context;
      continuation.Start(task);
    }

    public static void Invoke<TContinuation>(ContinuableTask<TType> task) where TContinuation : Continuation<TType>, new()
    {
      var continuation = new TContinuation();
      continuation.Start(task);
    }

    public static void Invoke<TContinuation>(ContinuableTask<TType> task, TType context) where TContinuation : Continuation<TType>, new()
    {
      var continuation = new TContinuation();
      continuation.Context = context;
      continuation.Start(task);
    }

    public void DoNext()
    {
      enumerator.MoveNext();
    }

    public TType Context
    {
      get;
      set;
    }
  }
}
