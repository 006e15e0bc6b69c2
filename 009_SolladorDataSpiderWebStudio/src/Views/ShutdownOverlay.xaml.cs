/*
 * An overlay for a shutdown. The constructor fills in its messages and starts collapsed, and Show
 * makes it visible, starts the ShutdownAnimation storyboard and takes focus. Only the summary text
 * is formatted with the product abbreviation; the details string is used as it stands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class ShutdownOverlay: UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ShutdownOverlay()
        {
            InitializeComponent();

            ShutdownMessageSummary.Text = string.Format( StudioStrings.ShutdownMessageSummary, ProductInfo.Abbreviation );
            ShutdownMessageDetails.Text = StudioStrings.ShutdownMessageDetails;

            // hide at first. 

            Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Methods...

        /// <summary>
        /// Shows and Starts shutdown animation.
        /// </summary>
        public void Show() {
            // Change Visibility and Start Animation
            Visibility = Visibility.Visible;
            ((Storyboard)Resources["ShutdownAnimation"]).Begin(this);
            // Focus succeeds only if the control can take focus; nothing here collapses the
            // overlay again once it is shown.
            Focus( );
        }

        #endregion

    }
}
