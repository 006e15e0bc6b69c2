/*
 * Shows general server information and the system property list. Each section gets its own model,
 * and each model asks ISystemService for data in its constructor and fills itself in a callback.
 * Bindings pick up the values when those callbacks arrive. Once the panel has loaded, the property
 * grid gains select-all and copy key handlers and a copy context menu.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Windows.Controls;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// 일반 정보 Panel
    /// </summary>
    public partial class GeneralInfoPanel
    {
        public GeneralInfoPanel()
        {
            InitializeComponent();

            // Creating the models here starts both server requests at the same moment.
            ServerInfoPanel.DataContext = new ServerInfoModel();
            SystemPropertyPanel.DataContext = new SystemPropertyModel();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Grid handlers are attached in the Loaded handler rather than in the constructor.
            XamGridUtil.AddSelectAllKeyHandler(SystemPropertyGrid);
            XamGridUtil.AddCopyKeyHandler(SystemPropertyGrid);
            XamGridUtil.AddCopyContextMenu(SystemPropertyGrid);
        }
    }

    public class ServerInfoModel : INotifyPropertyChanged
    {
        private readonly ISystemService systemService;
        private string host;
        private string vmid;
        private string locale;
        private int availableProcessors;

        /// <summary>
        /// Starts with an empty handler, so NotifyPropertyChanged can raise the event with no null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public ServerInfoModel()
        {
            systemService = StudioContext.GetService<ISystemService>();
            // Values arrive in this callback, not when the constructor returns. Until then, the
            // strings are null and the processor count is 0.
            systemService.GetServerInfo(serverInfo =>
                                            {
                                                // Host comes from the address the application was
                                                // loaded from, not from serverInfo.
                                                Host = ApplicationContext.Application.Host.Source.Host;
                                                Vmid = serverInfo.Vmid;
                                                Locale = serverInfo.Locale;
                                                AvailableProcessors = serverInfo.AvailableProcessors;
                                            });
        }

        public string Host
        {
            get { return host; }
            set
            {
                host = value;
                NotifyPropertyChanged("Host");
            }
        }

        public string Vmid
        {
            get { return vmid; }
            set
            {
                vmid = value;
                NotifyPropertyChanged("Vmid");
            }
        }

        public string Locale
        {
            get { return locale; }
            set
            {
                locale = value;
                NotifyPropertyChanged("Locale");
            }
        }

        public int AvailableProcessors
        {
            get { return availableProcessors; }
            set
            {
                availableProcessors = value;
                NotifyPropertyChanged("AvailableProcessors");
            }
        }

        /// <summary>
        /// Callers pass the property name as a literal, which must match the property name exactly
        /// or the binding will not refresh.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
