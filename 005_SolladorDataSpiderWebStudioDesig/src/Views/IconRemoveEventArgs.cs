/*
 * Event arguments carrying one DataModel, set once at construction and exposed read-only through
 * Target.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;


namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    public class IconRemoveEventArgs : EventArgs
    {
        readonly DataModel target;

        public IconRemoveEventArgs(DataModel target)
        {
            this.target = target;
        }

        public DataModel Target
        {
            get { return target; }
        }
    }
}
