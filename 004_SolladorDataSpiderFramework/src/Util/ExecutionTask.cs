using System;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// A task that Executor runs on its worker thread: Run, then HandleException if Run threw, then
    /// Dispose either way.
    /// </summary>
    public interface ExecutionTask : IDisposable
    {
        void Run();

        void HandleException(Exception e);
    }
}
