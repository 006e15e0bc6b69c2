/*
 * Wraps a delegate as an Operation; Execute simply invokes it, so DataModelContext.Execute can run
 * any delegate inside a transaction.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ActionOperation : Operation
    {
        public ActionOperation(Action action)
        {
            this.action = action;
        }

        public void Execute()
        {
            this.action();
        }

        Action action;
    }
}
