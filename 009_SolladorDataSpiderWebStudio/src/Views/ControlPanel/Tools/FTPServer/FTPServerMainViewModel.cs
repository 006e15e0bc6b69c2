/*
 * Groups the FTP server tool's three child view models for general configuration, other
 * configuration and server status, each built once in the constructor from the same StudioContext
 * and exposed through a read-only property.
 */
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer
{
    public class FTPServerMainViewModel : StudioBaseViewModel
    {
        private readonly GeneralConfigViewModel generalConfigViewModel;
        private readonly OtherConfigViewModel otherConfigViewModel;
        private readonly ServerStatusViewModel serverStatusViewModel;
        /// <summary>
        /// The children are created here and never replaced, so bindings to these properties see
        /// the same instances for this view model's whole lifetime.
        /// </summary>
        public FTPServerMainViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            generalConfigViewModel = new GeneralConfigViewModel(studioContext);
            otherConfigViewModel = new OtherConfigViewModel(studioContext);
            serverStatusViewModel = new ServerStatusViewModel(studioContext);
        }

        public GeneralConfigViewModel GeneralConfigViewModel
        {
            get { return generalConfigViewModel; }
        }

        public OtherConfigViewModel OtherConfigViewModel
        {
            get { return otherConfigViewModel; }
        }

        public ServerStatusViewModel ServerStatusViewModel
        {
            get { return serverStatusViewModel; }
        }
    }
}
