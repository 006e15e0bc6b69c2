/*
 * Display-only user control; the code-behind only loads its XAML and holds no state or handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class PoolInfoPanel : UserControl
	{
		public PoolInfoPanel()
		{
			InitializeComponent();
		}
	}
}
