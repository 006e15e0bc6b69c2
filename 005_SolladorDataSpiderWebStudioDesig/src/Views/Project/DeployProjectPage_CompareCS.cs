/*
 * Code-behind for the comparison step of the deploy wizard; it only loads its XAML and adds no
 * logic of its own.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// DeployProjectPage_Compare.xaml에 대한 상호 작용 논리.
    /// </summary>
    public partial class DeployProjectPage_Compare : WizardDialogPage
    {
        public DeployProjectPage_Compare()
        {
            this.InitializeComponent();
        }
    }
}
