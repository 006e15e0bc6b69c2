/*
 * An overlay for a reboot. The constructor fills its two messages with the product abbreviation
 * and starts collapsed. Show makes it visible, starts the RebootAnimation storyboard from its
 * resources and takes keyboard focus. Dispose collapses it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class RebootOverlay: UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public RebootOverlay()
        {
            InitializeComponent();

            RebootMessage1.Text = string.Format( StudioStrings.RebootMessageSummary, ProductInfo.Abbreviation );
            RebootMessage2.Text = string.Format( StudioStrings.RebootMessageDetails, ProductInfo.Abbreviation );

            // hide at first. 

            Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Methods...

        /// <summary>
        /// Shows and Starts reboot animation.
        /// </summary>
        public void Show() {
            // Change Visibility and Start Animation
            Visibility = Visibility.Visible;
            ((Storyboard)Resources["RebootAnimation"]).Begin(this);
            // Focus succeeds only if the control can take focus; when it does, keyboard input goes
            // to the overlay.
            Focus( );
        }

        /// <summary>
        /// Dispose. Set Collapsed.
        /// </summary>
        public void Dispose( ) {
            // Only collapses the overlay; it doesn't stop the storyboard or release anything.
            Visibility = Visibility.Collapsed;
        }

        #endregion

    }
}
