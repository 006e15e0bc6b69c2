/*
 * View model for the Studio window, holding the menu and tool icon collections, the login label
 * and the start page view model. Whether the start page or the tab area shows is not stored here;
 * it is read from StartPageViewModel. That model's IsStartPageShowing changes are raised again
 * here as both IsStartPageShowing and IsTabShowing, so bindings on either property refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioViewModel : StudioBaseViewModel
    {
        private string loginInfoLabel;

        private bool isStartPageShowing;

        private StartPageViewModel startPageViewModel;

        /// <summary>
        /// Readonly and exposed without a setter, so bindings follow changes to the collection's
        /// contents rather than a replacement.
        /// </summary>
        private readonly ObservableCollection<StudioMenuIconModel> menus = new ObservableCollection<StudioMenuIconModel>();

        private readonly ObservableCollection<StudioToolIconModel> tools = new ObservableCollection<StudioToolIconModel>();

        public StudioViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            startPageViewModel = new StartPageViewModel(studioContext);
            startPageViewModel.PropertyChanged += OnStartPageViewModelPropertyChanged;
        }

        /// <summary>
        /// Only IsStartPageShowing is forwarded; other property changes on the start page model are
        /// ignored.
        /// </summary>
        private void OnStartPageViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsStartPageShowing":
                    NotifyPropertyChanged("IsStartPageShowing");
                    NotifyPropertyChanged("IsTabShowing");
                    break;
            }
        }

        public StartPageViewModel StartPageViewModel
        {
            get { return startPageViewModel; }
        }

        public ObservableCollection<StudioMenuIconModel> Menus
        {
            get { return menus; }
        }

        public ObservableCollection<StudioToolIconModel> Tools
        {
            get { return tools; }
        }

        public string LogoImageUri
        {
            get { return "/images/studio/Component_logo.png"; }
        }

        public string LoginInfoLabel
        {
            get { return loginInfoLabel; }

            set
            {
                loginInfoLabel = value;
                // Raised on every set, even when the value is unchanged.
                NotifyPropertyChanged("LoginInfoLabel");
            }
        }

        public bool IsStartPageShowing
        {
            get { return this.StartPageViewModel.IsStartPageShowing; }
        }

        public bool IsTabShowing
        {
            get { return !IsStartPageShowing; }
        }
    }
}
