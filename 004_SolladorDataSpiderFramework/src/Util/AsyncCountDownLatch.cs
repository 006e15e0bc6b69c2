/*
 * Runs a task on a new thread together with a counter the task can raise and lower, and Wait
 * blocks until a CountDown brings that counter to exactly zero. For example, starting at 0, two
 * CountUp calls and then two CountDown calls go 1, 2, 1, 0, and only the last step releases Wait.
 */
using System;
using System.Threading;

namespace Sollador.DataSpider.Framework.Util
{
  public class AsyncCountDownLatch
  {
    private int count;
    private ManualResetEvent manualResetEvent;

    public static void BeginInvoke(Action<AsyncCountDownLatch> task, int initialCount = 0)
    {
      var latch = new AsyncCountDownLatch(initialCount);
      latch.Invoke(task);
    }

    private AsyncCountDownLatch(int count)
    {
      this.count = count;
      this.manualResetEvent = new ManualResetEvent(false);
    }

    public void CountUp()
    {
      lock (this)
      {
        this.count++;
      }
    }

    public void CountDown()
    {
      lock (this)
      {
        this.count--;
        // Only the step onto zero sets the event; a counter that drops below zero never releases
        // Wait.
        if (count == 0)
          manualResetEvent.Set();
      }
    }

    public void Wait()
    {
      manualResetEvent.WaitOne();
    }

    private void Invoke(Action<AsyncCountDownLatch> task)
    {
      new Thread(() =>
      {
        task(this);
      }).Start();
    }
  }
}
