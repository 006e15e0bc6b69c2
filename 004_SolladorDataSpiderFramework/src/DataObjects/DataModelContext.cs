/*
 * Keeps a tree of data models wired to one undo manager and an ID lookup. Attach walks each model
 * recursively, subscribing to field changes and, for containers, to child add and remove events,
 * while Detach undoes the same steps; each field change is pushed to the undo manager as a history
 * entry. Undo, Redo and Resolve then act on that shared state.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class DataModelContext
    {
        public readonly UndoManager undoManager;
		public readonly ContainerModel dataModelRoot;
        /// <summary>
        /// Maps each attached model's ID to the model; filled by Attach and emptied by Detach.
        /// </summary>
        Dictionary<string, DataModel> resolver = new Dictionary<string, DataModel>();

        public DataModelContext(ContainerModel dataModelRoot)
        {
			this.dataModelRoot = dataModelRoot;
            // Only the root's own add and remove events are subscribed here; the children it
            // already holds are attached below, later ones by Attach when they are added.
            this.dataModelRoot.ChildModelAdded += ChildModelAdded;
            this.dataModelRoot.ChildModelRemoved += ChildModelRemoved;
            foreach (DataModel child in this.dataModelRoot)
                Attach(child);

            undoManager = new UndoManager(dataModelRoot);
        }

        void ChildModelAdded(object sender, ContainerModelEventArgs e)
        {
            Attach(e.Target);
        }

        void ChildModelRemoved(object sender, ContainerModelEventArgs e)
        {
            Detach(e.Target);
        }

        void Attach(DataModel model)
        {
            model.FieldValueChanged += FieldValueChanged;
            // Dictionary.Add throws ArgumentException if another attached model already uses this
            // ID.
            resolver.Add(model.ID, model);

            if (model is ContainerModel)
            {
                ContainerModel containerModel = (ContainerModel)model;
                containerModel.ChildModelAdded += ChildModelAdded;
                containerModel.ChildModelRemoved += ChildModelRemoved;

                foreach (DataModel child in containerModel)
                    Attach(child);
            }
        }

        void Detach(DataModel model)
        {
            model.FieldValueChanged -= FieldValueChanged;
            resolver.Remove(model.ID);

            if (model is ContainerModel)
            {
                ContainerModel containerModel = (ContainerModel)model;
                containerModel.ChildModelAdded -= ChildModelAdded;
                containerModel.ChildModelRemoved -= ChildModelRemoved;

                foreach (DataModel child in containerModel)
                    Detach(child);
            }
        }

        void FieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            // Field changes made by the undo manager's own Undo or Redo are dropped by Put, so
            // reverting a change does not record a new entry.
            undoManager.Put(new FieldValueChangedHistory(field, args));
        }

        public DataModel Root
        {
            get { return dataModelRoot; }
        }

        public void Undo()
        {
            undoManager.Undo();
        }

        public void Redo()
        {
            undoManager.Redo();
        }

        /// <summary>
        /// Returns null for an ID that is not attached, for example after its model was removed
        /// from the tree.
        /// </summary>
        public DataModel Resolve(string id)
        {
            if (resolver.ContainsKey(id))
                return resolver[id];

            return null;
        }

        /// <summary>
        /// Dispose of the Transaction runs when the operation returns or throws.
        /// </summary>
        public void Execute(Operation operation)
        {
            using (new Transaction()) operation.Execute();
        }
    }
}
