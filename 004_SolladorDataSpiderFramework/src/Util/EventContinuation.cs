/*
 * Continuation subclasses meant to be attached as event handlers: each event occurrence records
 * its sender and arguments and starts the task over from the beginning. Tasks are added through
 * the task event; if several are attached, each is invoked but only the last one's enumerator is
 * stepped.
 */
using System;


namespace Sollador.DataSpider.Framework.Util
{

  public class EventContinuation : Continuation
  {
    public event ContinuableTask task;

    public void HandleEvent(object sender, EventArgs args)
    {
      // Sender and arguments are stored before Start so the task's first step can read them.
      this.sender = sender;
      this.args = args;
      Start(task);
    }

    public object Sender
    {
      get
      {
        return sender;
      }
    }

    public EventArgs EventArgs
    {
      get
      {
        return args;
      }
    }

    private object sender;
    private EventArgs args;
  }

  public class EventContinuation<TType> : Continuation<TType>
  {
    public event ContinuableTask<TType> task;

    public void HandleEvent(object sender, EventArgs args)
    {
      this.sender = sender;
      this.args = args;
      Start(task);
    }

    public object Sender
    {
      get
      {
        return sender;
      }
    }

    public EventArgs EventArgs
    {
      get
      {
        return args;
      }
    }

    private object sender;
    private EventArgs args;
  }
}
