using System.Collections;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// An iterator method that Continuation drives: each yield ends a step, and DoNext on the
    /// continuation resumes the next one.
    /// </summary>
    public delegate IEnumerator ContinuableTask(Continuation continuation);

    /// <summary>
    /// The same, for a Continuation that carries a Context.
    /// </summary>
    public delegate IEnumerator ContinuableTask<TType>(Continuation<TType> continuation);
}
