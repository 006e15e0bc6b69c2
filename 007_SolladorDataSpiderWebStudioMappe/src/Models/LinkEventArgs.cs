/*
 * Event data carrying a LinkModel together with an integer Index, both fixed at construction and
 * exposed read-only.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class LinkEventArgs : EventArgs
    {
        private readonly LinkModel link;
        private readonly int index;

        public LinkEventArgs(LinkModel link, int index)
        {
            this.link = link;
            this.index = index;
        }

        public LinkModel Link
        {
            get { return this.link; }
        }

        public int Index
        {
            get { return this.index; }
        }
    }
}
