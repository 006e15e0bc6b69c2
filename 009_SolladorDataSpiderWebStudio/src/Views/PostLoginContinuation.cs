/*
 * Concrete Continuation over LoginContext, used as the type argument for LoginSequence's
 * post-login steps.
 */
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class PostLoginContinuation : Continuation<LoginContext>
    {
    }
}
