/*
 * Starts the ProgressAnimation storyboard from its resources once loaded; if that key is missing,
 * the cast gives null and Begin throws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class ProgressRing
    {
        public ProgressRing()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((Storyboard)Resources["ProgressAnimation"]).Begin(this);
        }
    }
}
