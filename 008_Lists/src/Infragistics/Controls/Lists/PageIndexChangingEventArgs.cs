using Infragistics;
#if SILVERLIGHT
using System.Windows;
using System.Windows.Controls;
#else
#endif

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event arguments used when the PageIndex is changing.
    /// </summary>
	public class PageIndexChangingEventArgs : CancellableEventArgs
    {
        private readonly int _newPageIndex;

        public int NewPageIndex { get { return _newPageIndex; } }

        private readonly int _oldPageIndex;

        public int OldPageIndex { get { return _oldPageIndex; } }

        public PageIndexChangingEventArgs(int oldPageIndex, int newPageIndex)
        {
            _newPageIndex = newPageIndex;
            _oldPageIndex = oldPageIndex;
            Cancel = false;
        }
	}
}
