using System;
#if SILVERLIGHT
using System.Windows;
using System.Windows.Controls;
#else
#endif

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event arguments used when the PageIndex has changed.
    /// </summary>
	public class PageIndexChangedEventArgs : EventArgs
	{
	    private readonly int _newPageIndex;

        public int NewPageIndex { get { return _newPageIndex; } }

	    private readonly int _oldPageIndex;
        
        public int OldPageIndex { get { return _oldPageIndex; } }

		public PageIndexChangedEventArgs(int oldPageIndex, int newPageIndex)
		{
		    _newPageIndex = newPageIndex;
		    _oldPageIndex = oldPageIndex;
		}
	}
}
