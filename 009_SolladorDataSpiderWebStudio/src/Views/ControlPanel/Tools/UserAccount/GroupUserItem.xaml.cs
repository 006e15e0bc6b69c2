/*
 * Marks the owning group as changed when an item's check box is clicked. It finds the GroupModel
 * by walking up the visual tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class GroupUserItem : UserControl
	{
		public GroupUserItem()
		{
			InitializeComponent();
		}

		private void OnCheckBoxClick( object sender, RoutedEventArgs e )
		{
			GroupModel group = GetGroupModel( this );
			group.HasChanges = true;
		}

		/// <summary>
		/// Returns the DataContext of the element itself if it is a GroupUserPanel, otherwise of
		/// its nearest GroupUserPanel ancestor. The item must therefore sit inside one.
		/// </summary>
		private static GroupModel GetGroupModel( FrameworkElement element )
		{
			if (element is GroupUserPanel)
			{
				return (GroupModel) element.DataContext;
			}
			return GetGroupModel( (FrameworkElement) System.Windows.Media.VisualTreeHelper.GetParent( element ) );
		} 
	}
}
