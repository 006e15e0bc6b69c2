/*
 * Keeps two stacks of History entries: Put pushes onto the undo stack and clears the redo stack,
 * and Undo and Redo move one entry between the stacks after reversing or replaying it.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class UndoManager
    {
        private readonly ContainerModel dataModelRoot;
        private Stack<History> undoStack = new Stack<History>();
        private Stack<History> redoStack = new Stack<History>();
        /// <summary>
        /// True only while an entry is being undone or redone, so changes it causes are ignored by
        /// Put and the redo stack is not cleared.
        /// </summary>
        private bool insensitive;

        private UndoManager() { }

        public UndoManager(ContainerModel dataModelRoot)
        {
            this.dataModelRoot = dataModelRoot;
        }

        public void Put(History command)
        {
            if (!(insensitive))
            {
                this.undoStack.Push(command);
                this.redoStack.Clear();
            }
        }
        public bool Undo()
        {
            // Returns false without changes when there is nothing to undo.
            if (undoStack.Count == 0)
            {
                return false;
            }
            History command = this.undoStack.Pop();
            insensitive = true;
            command.Undo();
            insensitive = false;
            this.redoStack.Push(command);
            return true;
        }
        public bool Redo()
        {
            if (this.redoStack.Count == 0)
            {
                return false;
            }
            History command = this.redoStack.Pop();
            insensitive = true;
            command.Redo();
            insensitive = false;
            this.undoStack.Push(command);
            return true;
        }
    }
}
