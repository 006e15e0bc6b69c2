/*
 * Exposes, for binding, whether the repository is available. The value is read from the studio
 * context on each access rather than stored.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB {
    public class AvailabilityPanelViewModel : StudioBaseViewModel {
        public AvailabilityPanelViewModel(StudioContext studioContext) : base(studioContext) {
        }

        public bool Available {
            get { return StudioContext.IsRepositoryAvailable; }
        }
    }
}
