/*
 * Wizard page for sharing a project; it loads its markup and, when the wizard sets up buttons,
 * enables Back and Cancel.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	public partial class SharingProjectPage : WizardDialogPage
	{
		public SharingProjectPage()
		{
			// Required to initialize variables
			InitializeComponent();
		}
		
		public override void InitButtons()
		{
			this.IsBackEnabled = true;
			this.IsCancelEnabled = true;
		}
	}
}
