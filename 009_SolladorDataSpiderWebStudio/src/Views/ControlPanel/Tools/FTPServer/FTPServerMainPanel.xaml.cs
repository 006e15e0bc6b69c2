/*
 * Code-behind for the FTP server main panel; it adds nothing beyond loading its markup.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer {
	public partial class FTPServerMainPanel : UserControl {
		public FTPServerMainPanel() {
			InitializeComponent();
		}
	}
}
