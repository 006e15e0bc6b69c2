/*
 * Sets up the project grid's date columns according to whether team development is enabled, and
 * gives a distinct style to the Name cell of projects that exist only locally.
 */
#region Imports
using System.Windows;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Infragistics.Controls.Grids;
using static Sollador.DataSpider.WebStudio.Views.Studio;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
	public partial class ProjectGrid : XamGrid
	{
		#region constructor
		public ProjectGrid()
		{
			InitializeComponent();
			InitColumns();
			this.CellControlAttached += OnCellControlAttached;
		}
		#endregion

		void InitColumns()
		{
			bool isTeamDevelopmentEnabled = StudioContext.IsTeamDevelopmentEnabled;
			// With team development on, Modified is labelled as the server time and LocalModified
			// is shown. Otherwise LocalModified is collapsed.
			this.Columns["Modified"].HeaderText = isTeamDevelopmentEnabled ?
				MyProjectsStrings.ServerModifiedLabel :
				MyProjectsStrings.ModifiedLabel;
			this.Columns["LocalModified"].Visibility = isTeamDevelopmentEnabled ?
				Visibility.Visible :
				Visibility.Collapsed;
		}

		void OnCellControlAttached(object sender, CellControlAttachedEventArgs e)
		{
			#region ProjectGrid.Name

			// Only data rows with a non-null Name value get the style check. Header rows and all
			// other cells are skipped.
			if (e.Cell.Row.RowType == RowType.DataRow && e.Cell.Column.Key == "Name" && e.Cell.Value != null)
			{
				ProjectItem item = (ProjectItem)e.Cell.Row.Data;
				if (item.IsLocalOnlyProject)
				{
					e.Cell.Style = (Style)this.Resources["LocalOnlyProjectStyle"];
				}
			}

			#endregion
		}
	}
}
