/*
 * Event data holding the data models of a new selection, set once at construction and read back
 * unchanged.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
    using System;
    using Sollador.DataSpider.Framework.DataObjects;

    public class SelectionChangeEventArgs : EventArgs
    {
        private readonly DataModel[] newValue;

        /// <summary>
        /// Called with no arguments, params yields an empty array, not null.
        /// </summary>
        public SelectionChangeEventArgs(params DataModel[] newValue)
        {
            this.newValue = newValue;
        }

        public DataModel[] NewValue
        {
            get { return newValue; }
        }
    }
}
