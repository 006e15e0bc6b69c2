/*
 * Display-only user control; the code-behind just loads its XAML and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class GeneralInfoPanel : UserControl
	{
		public GeneralInfoPanel()
		{
			InitializeComponent();
		}
	}
}
