/*
 * Code-behind that only loads the markup for this panel.
 */
#region Imports
using System.Windows;
using System.Windows.Controls;
#endregion



namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
	public partial class GeneralInfoPanel : UserControl
	{
		#region constructor
		public GeneralInfoPanel()
		{
			InitializeComponent();
		}
		#endregion
	}
}
