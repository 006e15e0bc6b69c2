/*
 * Keeps an ordered, duplicate-free set of selected entries and raises SelectionChanged when Add or
 * Clear changes it; readers use Count, the indexer or ToArray.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    public class SelectionList
    {
        private readonly List<IEntry> selectedList = new List<IEntry>();

        /// <summary>
        /// Starts as an empty delegate, so raising it needs no null check even with no subscribers.
        /// </summary>
        public event EventHandler SelectionChanged = delegate { };

        public int Count
        {
            get
            {
                return this.selectedList.Count;
            }
        }

        public IEntry this[int index]
        {
            get
            {
                return this.selectedList[index];
            }
        }

        public IEntry[] ToArray()
        {
            return this.selectedList.ToArray();
        }

        /// <summary>
        /// Uses List.Contains, so an entry equal to one already held is ignored and no event fires;
        /// new entries go at the end.
        /// </summary>
        public void Add(IEntry file)
        {
            if (!this.selectedList.Contains(file))
            {
                this.selectedList.Add(file);
                this.NotifySelectionChanged();
            }
        }

        /// <summary>
        /// Raises SelectionChanged even when the list was already empty.
        /// </summary>
        public void Clear()
        {
            this.selectedList.Clear();
            this.NotifySelectionChanged();
        }

        private void NotifySelectionChanged()
        {
            this.SelectionChanged(this, EventArgs.Empty);
        }
    }
}
