/*
 * The start screen and its view model. Show reloads the recent-project list through the view
 * model, may set up the trigger retry button, then makes the page visible and sets IsShowing; Hide
 * reverses the last two steps. Every click and selection handler returns at once while IsShowing
 * is false. Opening a recent project, choosing one in the project chooser, or creating a new one
 * all hand off to Studio or DesignerProxy. StartPageViewModel gets recent repository paths from
 * the project service through a callback, keeps at most the configured history size and then runs
 * the page's callback to show or hide the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Designer;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Chooser;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class StartPage : UserControl
    {
        #region Fields...

        /// <summary>
        /// This field is static, so "IsShowing" is registered on the owner type only once,
        /// however many StartPage instances are created.
        /// </summary>
        public static readonly DependencyProperty IsShowingProperty = DependencyProperty.Register("IsShowing", typeof(bool), typeof( StartPage ),
        new PropertyMetadata((s, e) => {}));
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public StartPage()
        {
            InitializeComponent( );
        }
        #endregion
        #region Properties...
        /// <summary>
        /// Gets ViewModel.
        /// </summary>
        public StartPageViewModel ViewModel {
            get {
                // DataContext must already be a StartPageViewModel before Show or any handler uses
                // this property; anything else, including null, throws with the actual DataContext
                // in the message.
                if( !( DataContext is StartPageViewModel ) )
                    throw new InvalidOperationException( "Invalid ViewModel Type. StartPageViewModel should be set. ViewModel=" + DataContext );

                var viewModel = ( StartPageViewModel )DataContext;
                if( viewModel == null ) throw new InvalidOperationException( "StartPageViewModel is not set." );
                return viewModel;
            }
        }

        /// <summary>
        /// Gets whether showing.
        /// </summary>
        public bool IsShowing {
            get { return ( bool )GetValue( IsShowingProperty ); }
            set { SetValue( IsShowingProperty, value ); }
        }

        #endregion

        #region Methods...

        /// <summary>
        /// Shows the start page.
        /// </summary>
        /// <param name="isRoot">Whether the retry button may be initialized.</param>
        public void Show( bool isRoot ) {
            // The list is reloaded on every Show, so projects opened since the page was last shown
            // appear.
            LoadRecentlyUsedProjects( );
            // The retry button is set up only for the root page and only when the retry manager
            // reports it is available; in every other case the button is left as it is.
            if ( isRoot && TriggerRetryManager.Instance.IsAvailable ) {
               InitializeOpenTriggerRetryButton( );
            }
            Visibility = Visibility.Visible;

            // IsShowing gates every handler below; Hide clears it again.
            IsShowing = true;
        }

        /// <summary>
        /// Hides the start page.
        /// </summary>
        public void Hide() {
            Visibility = Visibility.Collapsed;

            IsShowing = false;
        }

        private void LoadRecentlyUsedProjects() {
            // Load refills Projects before running this callback, so the count here is the count
            // of the fresh list; with no projects the title and list are collapsed instead of
            // being shown empty.
            ViewModel.Load( () => {
                if( ViewModel.Projects.Count == 0 ) {
                    RecentlyUsedProjectTitle.Visibility = Visibility.Collapsed;
                    RecentlyUsedProjectList.Visibility = Visibility.Collapsed;
                } else {
                    RecentlyUsedProjectTitle.Visibility = Visibility.Visible;
                    RecentlyUsedProjectList.Visibility = Visibility.Visible;
                }
                
            });
            
        }

        #endregion

        #region Event Handler...

        private void OnRecentlyUsedProjectListSelectionChanged( object sender, SelectionChangedEventArgs e ) {
            // Selection changes that arrive while the page is hidden are ignored.
            if( !IsShowing )
                return;

            // SelectedItem is null once the selection is cleared, and then nothing is opened.
            if( RecentlyUsedProjectList.SelectedItem != null ) {
                // The cast assumes the list holds RecentProject items; the designer is opened by
                // repository path.
                var project = ( RecentProject )( RecentlyUsedProjectList.SelectedItem );
                Studio.Instance.OpenDesigner( project.RepositoryPath );
            }
        }

        private void OnNewProjectButtonClick( object sender, RoutedEventArgs e ) {
            if( !IsShowing )
                return;

            // Creating a project goes through DesignerProxy with the shared studio context rather
            // than through Studio.Instance.
            DesignerProxy.ShowCreateNewProjectDialog( Studio.StudioContext );
        }

        private void OnOpenProjectButtonClick( object sender, RoutedEventArgs e ) {
            if( !IsShowing )
                return;

            var projectChooser = new ProjectChooser();
            // Subscribe before Show so the Closed result is always handled; the project itself is
            // opened in OnProjectChooserClosed.
            projectChooser.Closed += OnProjectChooserClosed;
            projectChooser.Show(LayoutRoot);
        }

        private void OnOpenTriggerRetryButtonClick( object sender, RoutedEventArgs e )
        {
            if ( !IsShowing )
                return;
            Studio.Instance.OpenTriggerRetryPane( );
        }


        #region ProjectChooser
		
		private void OnProjectChooserClosed(object sender, ProjectChooserClosedEventArgs e) {
            // Any result other than OK opens nothing.
            if (e.Result == ProjectChooserResult.OK) {
                Studio.Instance.OpenDesigner( e.SelectedProject.RepositoryPath );
             
            }
        }
		
        #endregion

        /// <summary>
        /// Initializes OpenTriggerRetryButton.
        /// </summary>
        public void InitializeOpenTriggerRetryButton()
        {
            // The status arrives through a callback. Values 1 and 2 both make the button visible
            // and differ only in the image path stored on the view model. Any other value leaves
            // both the button and the image unchanged.
            TriggerRetryManager.Instance.GetImageStatus(imageStatus =>
            {
                switch (imageStatus)
                {
                    case 1:
                        OpenTriggerRetryButton.Visibility = Visibility.Visible;
                        ViewModel.OpenTriggerRetryButtonImageUri = "/WebStudio.Studio;component/Images/OpenTriggerRetry_read.png";
                        return;
                    case 2:
                        OpenTriggerRetryButton.Visibility = Visibility.Visible;
                        ViewModel.OpenTriggerRetryButtonImageUri = "/WebStudio.Studio;component/Images/OpenTriggerRetry_unread.png";
                        return;
                    default: return;
                }
                
            });
            
        }
        #endregion

    }


}

namespace Sollador.DataSpider.WebStudio.Views {
    /// <summary>
    /// Represents recently used project.
    /// </summary>
    public class RecentProject {
        /// <summary>
        /// Holds only the path; the display name is derived from it on each read.
        /// </summary>
        private readonly string repositoryPath;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="repositoryPath">Absolute path of repository file.</param>
        public RecentProject( string repositoryPath ) {
            this.repositoryPath = repositoryPath;
        }

        /// <summary>
        /// Gets the absolute path of repository file.
        /// </summary>
        public string RepositoryPath {
            get { return repositoryPath; }
        }

        /// <summary>
        /// Gets the name of repository.
        /// </summary>
        public string RepositoryName {
            get {
                // A new FilePath is built on every access, so the name always matches the stored
                // path.
                return new FilePath( repositoryPath ).Name;
            }
        }

    }

    /// <summary>
    /// ViewModel for  StartPage.
    /// </summary>
    public class StartPageViewModel : StudioBaseViewModel{

        /// <summary>
        /// One readonly instance is kept for the view model's lifetime; Load clears and refills it
        /// instead of replacing it, so anything bound to it gets ObservableCollection change
        /// notifications.
        /// </summary>
        private readonly ObservableCollection<RecentProject> projects = new ObservableCollection<RecentProject>();

        private readonly IProjectService projectService;

        private string openTriggerRetryButtonImageUri;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="studioContext">Service provider.</param>
        public StartPageViewModel(StudioContext studioContext)
            : base(studioContext) {
            projectService = StudioContext.GetService<IProjectService>();
        }

        #region Properties...

        /// <summary>
        /// Returns collection of recently used projects.
        /// </summary>
        public Collection<RecentProject> Projects {
            // Typed as Collection<RecentProject>, but the object returned is the
            // ObservableCollection above.
            get {
                return projects;
            }
        }

        /// <summary>
        /// Gets or sets OpenTriggerRetryButtonImageUri.
        /// </summary>
        public string OpenTriggerRetryButtonImageUri
        {
            get
            {
                return openTriggerRetryButtonImageUri;
            }
            set
            {
                openTriggerRetryButtonImageUri = value;
                // Raises the change notification so that whatever is bound to this path sees the
                // image chosen in InitializeOpenTriggerRetryButton.
                NotifyPropertyChanged("OpenTriggerRetryButtonImageUri");
            }
        }

        private bool isStartPageShowing;
        /// <summary>
        /// Gets or sets whether StartPage is showing.
        /// </summary>
        public bool IsStartPageShowing
        {
            get { return isStartPageShowing; }
            set
            {
                isStartPageShowing = value;
                NotifyPropertyChanged("IsStartPageShowing");
            }
        }
        #endregion

        /// <summary>
        /// Retrieves information.
        /// </summary>
        /// <param name="callback">Invoked after the recent projects are loaded.</param>
        public void Load(Action callback ) {
            projectService.GetRecentProjects( repositoryPaths => {
                // Clearing first keeps repeated loads from adding the same paths twice.
                Projects.Clear( );
                // The count is the smaller of the configured history size and the number of paths
                // returned. For example, a size of 5 with 8 paths keeps the first 5, and a size of
                // 5 with 3 paths keeps all 3. A size of zero or less keeps none.
                for( int i = 0, count = Math.Min( DesignerConfigManager.Instance.ConfigModel.ProjectHistorySize, repositoryPaths.Length ); i < count; i++ )
                    Projects.Add( new RecentProject( repositoryPaths[ i ] ) );

                // A null callback is allowed; the list is still refreshed.
                if ( callback != null )
                    callback();
             } );
         }

    }
}
