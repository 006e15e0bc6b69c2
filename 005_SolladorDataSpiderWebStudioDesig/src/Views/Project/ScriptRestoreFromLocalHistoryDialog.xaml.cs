/*
 * Code-behind for the restore-from-local-history dialog: it loads the markup layout, and the view
 * model in this document reads its XamGrid and closes it.
 */
using Microsoft.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Designer;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	public partial class ScriptRestoreFromLocalHistoryDialog
	{
		/// <summary>
		/// InitializeComponent must run before the view model is built, since that constructor
		/// subscribes to XamGrid selection changes.
		/// </summary>
		public ScriptRestoreFromLocalHistoryDialog()
		{
			// Required to initialize variables
			InitializeComponent();
		}
	}
}
