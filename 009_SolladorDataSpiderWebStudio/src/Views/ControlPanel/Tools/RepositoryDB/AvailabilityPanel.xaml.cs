/*
 * Shows whether the repository database is available. The Available dependency property drives a
 * change callback that sets the repository image's opacity, the glow colour and a message
 * formatted with the product abbreviation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public partial class AvailabilityPanel : UserControl
    {
        #region Constructors & Destructor

        public AvailabilityPanel()
        {
            this.InitializeComponent();
            // A bool dependency property defaults to false, and its callback runs only on a
            // change. The unavailable look is therefore applied here by hand; without this call
            // the message would stay empty until Available first became true.
            this.OnAvailableChanged(false);
        }

        #endregion

        #region Private Properties

        private AvailabilityPanelViewModel ViewModel
        {
            // Reads the DataContext as an AvailabilityPanelViewModel through ControlUtil.
            get { return ControlUtil.CastDataContext<AvailabilityPanelViewModel>(this); }
        }

        #endregion

        #region Public properties

        #region Available

        /// <summary>
        /// Registered with only a change callback, so the default is false. The callback casts the
        /// owner back to AvailabilityPanel and passes it the new value.
        /// </summary>
        public static readonly DependencyProperty AvailableProperty =
                        DependencyProperty.Register("Available", typeof(bool), typeof(AvailabilityPanel),
                                                    new PropertyMetadata(
                                                        (DependencyObject d, DependencyPropertyChangedEventArgs e) =>
                                                        ((AvailabilityPanel)d).OnAvailableChanged((bool)e.NewValue)
                                                        ));

        public bool Available
        {
            get { return (bool)this.GetValue(AvailableProperty); }
            set { this.SetValue(AvailableProperty, value); }
        }

        #endregion

        #endregion

        #region Private Methods

        private void OnAvailableChanged(bool available)
        {
            if (available)
            {
                // When available the image is at full opacity with a gold glow; when not, it is at
                // half opacity with a grey glow.
                this.RepositoryImage.Opacity = 1.0;
                this.GlowEffect.Color = Color.FromArgb(255, 255, 215, 0);
                this.Message.Text = string.Format(RepositoryDBStrings.RepositoryAvailableMessagae, ProductInfo.Abbreviation);
            }
            else
            {
                this.RepositoryImage.Opacity = 0.5;
                this.GlowEffect.Color = Color.FromArgb(255, 128, 128, 128);
                this.Message.Text = string.Format(RepositoryDBStrings.RepositoryNotAvailableMessage, ProductInfo.Abbreviation);
            }
        }

        #endregion
    }
}
