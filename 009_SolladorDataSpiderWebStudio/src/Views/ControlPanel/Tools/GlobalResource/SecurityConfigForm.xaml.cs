/*
 * Hosts the security settings for one resource. Its view model is built from the name and type
 * given at construction, and Update passes a new name, a new type and a completion callback to
 * that view model.
 */
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using System;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public partial class SecurityConfigForm : UserControl
    {
        public SecurityConfigForm(string name, string type)
        {
            InitializeComponent();

            DataContext = new SecurityConfigViewModel(name, type);
        }

        public void Update(string name, string type, Action callback)
        {
            ((SecurityConfigViewModel)DataContext).Update(name, type, callback);
        }
    }
}
