/*
 * Carries the mapping canvas view model of a layer as event data, set once in the constructor and
 * exposed read-only.
 */
using System;
using Sollador.DataSpider.WebStudio.Mapper.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class LayerEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only by the constructor; there is no setter, so one instance always reports the
        /// same layer.
        /// </summary>
        MappingCanvasViewModel layer;

        public LayerEventArgs(MappingCanvasViewModel layer)
        {
            this.layer = layer;
        }

        public MappingCanvasViewModel Layer
        {
            get { return this.layer; }
        }
    }
}
