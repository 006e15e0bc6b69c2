/*
 * Composes the two panels of the account tool. Both child view models are built from the same
 * StudioContext when this one is constructed, and they are then exposed to the view as read-only
 * properties. Refresh reloads the user panel first and then the group panel.
 */
using Sollador.DataSpider.WebStudio.Models;
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    public class UserAccountMainViewModel : StudioBaseViewModel
    {
        private readonly UserViewModel userPanelViewModel;
        private readonly GroupViewModel groupPanelViewModel;

        public UserAccountMainViewModel(StudioContext studioContext) : base(studioContext)
        {
            userPanelViewModel = new UserViewModel(studioContext);
            groupPanelViewModel = new GroupViewModel(studioContext);
        }

        public UserViewModel UserPanelViewModel
        {
            get { return userPanelViewModel; }
        }

        public GroupViewModel GroupPanelViewModel
        {
            get { return groupPanelViewModel; }
        }

        public void Refresh()
        {
            UserPanelViewModel.Refresh();
            GroupPanelViewModel.Refresh();
        }
    }
}
