/*
 * Code-behind for the FTP server status panel; it adds no behaviour beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer {
	public partial class ServerStatusPanel : UserControl {
		public ServerStatusPanel() {
			InitializeComponent();
		}
	}
}
