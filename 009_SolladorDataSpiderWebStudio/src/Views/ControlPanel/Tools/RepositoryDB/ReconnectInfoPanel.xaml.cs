/*
 * Display-only user control whose code-behind does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class ReconnectInfoPanel : UserControl
	{
		public ReconnectInfoPanel()
		{
			InitializeComponent();
		}
	}
}
