/*
 * Hosts the security settings editor for a schema and creates its own SecurityConfigViewModel from
 * that schema. IsModified and GetSecurityInfo forward to whatever view model is the current
 * DataContext, so replacing the DataContext changes what they report.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public partial class SecurityConfigForm : UserControl
    {
        public SecurityConfigForm(GlobalSchemaModel schema) {
            InitializeComponent();
            this.DataContext = new SecurityConfigViewModel(schema);
        }

        public SecurityConfigViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<SecurityConfigViewModel>(this); }
        }

        public bool IsModified() {
            return this.ViewModel.IsModified();
        }

        public SecurityInfo GetSecurityInfo() {
            return this.ViewModel.GetSecurityInfo();
        }
    }
}
