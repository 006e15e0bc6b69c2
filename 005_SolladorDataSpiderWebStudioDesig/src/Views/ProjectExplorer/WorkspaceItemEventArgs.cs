/*
 * Event data that carries one WorkspaceItemViewModel, set once in the constructor and exposed
 * read-only through Item.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    public class WorkspaceItemEventArgs : EventArgs
    {
        private readonly WorkspaceItemViewModel item;

        public WorkspaceItemEventArgs(WorkspaceItemViewModel item)
        {
            this.item = item;
        }

        public WorkspaceItemViewModel Item
        {
            get { return this.item; }
        }
    }
}
