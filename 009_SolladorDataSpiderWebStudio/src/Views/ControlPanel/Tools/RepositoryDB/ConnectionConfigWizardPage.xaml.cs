/*
 * Wizard page for a connection configurator: it only narrows the base constructor to accept a
 * ConnectionPropertyConfigurator. Error tracking, locking and CanFinish all come from
 * PropertyConfigWizardPage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public class ConnectionConfigWizardPage : PropertyConfigWizardPage
	{
		#region Constructor

		public ConnectionConfigWizardPage(string groupKey, ConnectionPropertyConfigurator configurator) : base(groupKey, configurator)
		{
			InitializeComponent();
		}

		#endregion
	}
}
