using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ContainerModel : ContainerModel<DataModel>
    {
        public ContainerModel()
            : base()
        {
        }

        public ContainerModel(string id)
            : base(id)
        {
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Replacing each handler with an empty lambda drops every subscriber at once, so a
            // disposed container no longer keeps listeners reachable.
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
        /// Handlers start as empty lambdas so raising an event never needs a null check, even with
        /// no subscribers.
        /// </summary>
        private ContainerModelHandler childModelAdded = (s, a) => { };
        private ContainerModelHandler childModelRemoved = (s, a) => { };
        private ContainerModelHandler childModelMoved = (s, a) => { };
    }
}
