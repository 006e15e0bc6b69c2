/*
 * Queues an empty callback on the current thread's dispatcher through a
 * DispatcherSynchronizationContext; Post returns without waiting for it to run.
 */
using System.Windows.Threading;

namespace Sollador.DataSpider.Framework.Util
{
  public class ApplicationUtil
  {
    public static void DoEvent()
    {
      DispatcherSynchronizationContext context = new DispatcherSynchronizationContext();
      context.Post(_ =>
      {
      }, null);
    }
  }
}
