/*
 * Top-level user control whose code-behind only loads its XAML. It has no state, handlers or view
 * model of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Grids;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class RepositoryDBMainPanel : UserControl
	{
		#region Constructor

		public RepositoryDBMainPanel()
		{
			InitializeComponent();
		}
		#endregion
	}
}
