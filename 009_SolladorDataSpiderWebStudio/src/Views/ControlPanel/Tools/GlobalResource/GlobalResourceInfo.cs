/*
 * Carries one global resource's metadata and configuration together with an editable flag. The
 * flag starts true, and the other two stay null until they are assigned.
 */
using Sollador.DataSpider.WebStudio.Models.GlobalResource;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class GlobalResourceInfo
    {
        private ResourceMetaData metaData;
        private GlobalResourceConfig config;
        private bool editable;

        public GlobalResourceInfo()
        {
            // Resources count as editable unless a caller clears the flag.
            editable = true;
        }

        public ResourceMetaData MetaData
        {
            get { return metaData; }
            set { metaData = value; }
        }

        public GlobalResourceConfig Config
        {
            get { return config; }
            set { config = value; }
        }

        public bool IsEditable
        {
            get { return editable; }
            set { editable = value; }
        }
    }
}
