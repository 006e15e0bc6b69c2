/*
 * Records one child add or remove on a ContainerModel and reverses or replays it from the event's
 * operation, index and child. Undo of an add and redo of a remove both remove at the recorded
 * index; the other two cases put the child back at that index.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ContainerModelHistory : History
    {
        public ContainerModelHistory(ContainerModel target, ContainerModelEventArgs eventArgs)
        {
            this.target = target;
            this.eventArgs = eventArgs;
        }

        public void Undo()
        {
            switch (eventArgs.Operation)
            {
                case ContainerOperation.Add:
                    target.RemoveAt(eventArgs.Index);
                    break;

                case ContainerOperation.Remove:
                    // If the index is at or past the current child count, the child is appended
                    // instead; for example index 5 with 3 children puts it at index 3.
                    if (target.ChildCount <= eventArgs.Index)
                        target.Add(eventArgs.Target);
                    else
                        target.Insert(eventArgs.Index, eventArgs.Target);
                    break;
            }
        }

        public void Redo()
        {
            switch (eventArgs.Operation)
            {
                case ContainerOperation.Add:
                    if (target.ChildCount <= eventArgs.Index)
                        target.Add(eventArgs.Target);
                    else
                        target.Insert(eventArgs.Index, eventArgs.Target);
                    break;

                case ContainerOperation.Remove:
                    target.RemoveAt(eventArgs.Index);
                    break;
            }
        }

        ContainerModel target;
        ContainerModelEventArgs eventArgs;
    }
}
