/*
 * A panel with an add-resource button and an edit-resource-list button. Each click is raised again
 * as AddResouceClick or EditResourceListClick, with this panel as sender and empty event
 * arguments, so hosts only subscribe to the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class ResourceMenuPanel : UserControl
    {
        public ResourceMenuPanel()
        {
            InitializeComponent();
        }

        public event EventHandler AddResouceClick;

        public event EventHandler EditResourceListClick;

        private void OnAddResourceButtonClick(object sender, RoutedEventArgs e)
        {
            if (AddResouceClick != null)
            {
                AddResouceClick(this, EventArgs.Empty);
            }
        }
        
        private void OnEditResourceListButtonClick(object sender, RoutedEventArgs e)
        {
            if (EditResourceListClick != null)
            {
                EditResourceListClick(this, EventArgs.Empty);
            }
        }
    }
}
