/*
 * Adapts an untyped object clipboard to typed items and containers by forwarding every call to it.
 * Items are cast back to TItem when read, and CutFrom is cast to TContainer, which throws
 * InvalidCastException if another type was stored. Copy and Cut box the typed items into a new
 * object array first.
 */
using System.Collections.Generic;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    public class DelegateClipboard<TContainer, TItem> : IClipboard<TContainer, TItem> where TContainer : class
    {
        private readonly IClipboard<object, object> delegateClipboard;

        public DelegateClipboard(IClipboard<object, object> delegateClipboard)
        {
            this.delegateClipboard = delegateClipboard;
        }

        public TItem[] Items
        {
            get { return ArrayUtil.Cast<object, TItem>(this.delegateClipboard.Items); }
        }

        public TContainer CutFrom
        {
            get { return (TContainer)this.delegateClipboard.CutFrom; }
        }

        public void Clear()
        {
            this.delegateClipboard.Clear();
        }

        public void Copy(TItem[] items)
        {
            this.delegateClipboard.Copy(ToObjectArray(items));
        }

        public void Cut(TContainer cutFrom, TItem[] items)
        {
            this.delegateClipboard.Cut(cutFrom, ToObjectArray(items));
        }

        public void ClearCutFrom()
        {
            this.delegateClipboard.ClearCutFrom();
        }

        /// <summary>
        /// Builds a new object array with the items in order; a null array throws
        /// NullReferenceException in the foreach.
        /// </summary>
        private object[] ToObjectArray(TItem[] array)
        {
            List<object> list = new List<object>();
            foreach (TItem item in array)
            {
                list.Add(item);
            }
            return list.ToArray();
        }
    }
}
