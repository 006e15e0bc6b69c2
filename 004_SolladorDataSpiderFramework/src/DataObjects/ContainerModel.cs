/*
 * Gives a container of plain DataModel children its own non-generic added, removed and moved
 * events. Each constructor subscribes to the generic base events and rewraps their arguments in
 * ContainerModelEventArgs, whose FromIndex is fixed at -1, so a move's source index is not passed
 * on. Disposal first clears the base handlers, including these forwarders, and then resets the
 * local ones.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// Handler for the events of a ContainerModel whose children are plain DataModels.
    /// </summary>
    public delegate void ContainerModelHandler(object sender, ContainerModelEventArgs args);

    public class ContainerModel : ContainerModel<DataModel>
    {
        public ContainerModel()
            : base()
        {
            this.ForwardChildEvents();
        }

        public ContainerModel(string id)
            : base(id)
        {
            this.ForwardChildEvents();
        }

        /// <summary>
        /// The base class raises its generic events; each is passed on to the event of the same
        /// name here.
        /// </summary>
        private void ForwardChildEvents()
        {
            // These events share names with the base ones; the explicit base prefix subscribes to
            // the generic events rather than to the forwarding events declared below.
            base.ChildModelAdded += (s, a) => this.childModelAdded(s, new ContainerModelEventArgs(a.Operation, a.Target, a.Index));
            base.ChildModelRemoved += (s, a) => this.childModelRemoved(s, new ContainerModelEventArgs(a.Operation, a.Target, a.Index));
            base.ChildModelMoved += (s, a) => this.childModelMoved(s, new ContainerModelEventArgs(a.Operation, a.Target, a.Index));
        }

        public override void OnDispose()
        {
            base.OnDispose();

            this.childModelAdded = (s, a) => { };
            this.childModelRemoved = (s, a) => { };
            this.childModelMoved = (s, a) => { };

            GC.SuppressFinalize(this);
        }

        public event ContainerModelHandler ChildModelAdded
        {
            add { this.childModelAdded += value; }
            remove { this.childModelAdded -= value; }
        }
        public event ContainerModelHandler ChildModelRemoved
        {
            add { this.childModelRemoved += value; }
            remove { this.childModelRemoved -= value; }
        }
        public event ContainerModelHandler ChildModelMoved
        {
            add { this.childModelMoved += value; }
            remove { this.childModelMoved -= value; }
        }

        /// <summary>
        /// Starting each handler as an empty delegate lets the forwarders invoke it without a null
        /// check, even after every subscriber has been removed.
        /// </summary>
        private ContainerModelHandler childModelAdded = (s, a) => { };
        private ContainerModelHandler childModelRemoved = (s, a) => { };
        private ContainerModelHandler childModelMoved = (s, a) => { };
    }
}
