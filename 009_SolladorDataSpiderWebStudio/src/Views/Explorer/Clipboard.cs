/*
 * Generic clipboard that holds only the latest set of items. Each Add replaces the previous
 * contents, and each Add or Clear raises ContentsChanged with the new item count.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    public class Clipboard<T>
    {
        private readonly List<T> contentsList = new List<T>();

        // Raised when clipboard contents are changed.
        private ClipboardEventHandler contentsChanged = (_, __) => {};
        /// <summary>
        /// The backing delegate starts as a no-op, so NotifyContentsChanged can invoke it without a
        /// null check.
        /// </summary>
        public event ClipboardEventHandler ContentsChanged
        {
            add { contentsChanged += value; }
            remove { contentsChanged -= value; }
        }

        /// <summary>
        /// Gets all selected objects are attached in Clipboard.
        /// </summary>
        public T[] Contents
        {
            // Returns a new array, so callers cannot change the stored list through it.
            get { return contentsList.ToArray(); }
        }

        public int Count
        {
            get { return contentsList.Count; }
        }

        public void Add(params T[] data)
        {
            contentsList.Clear();
            foreach (T t in data) contentsList.Add(t);
            NotifyContentsChanged();
        }
        
        public void Clear()
        {
            contentsList.Clear();
            NotifyContentsChanged();
        }

        private void NotifyContentsChanged()
        {
            contentsChanged(this, new ClipboardEventArgs(Count));
        }
    }
}
