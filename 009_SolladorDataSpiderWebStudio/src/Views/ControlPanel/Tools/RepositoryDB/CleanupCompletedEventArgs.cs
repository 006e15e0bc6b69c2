/*
 * Event data carrying a single integer count. The value is fixed at construction in a readonly
 * field and is readable only through Count.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class CleanupCompletedEventArgs : EventArgs
    {
        private readonly int count;

        public CleanupCompletedEventArgs(int count)
        {
            this.count = count;
        }

        public int Count
        {
            get
            {
                return count;
            }
        }
    }
}
