/*
 * Carries the number of items the clipboard holds at the moment its contents changed.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    public class ClipboardEventArgs : EventArgs
    {
        private readonly int count;

        public ClipboardEventArgs(int count)
        {
            this.count = count;
        }

        public int Count
        {
            get { return count; }
        }
    }
}
