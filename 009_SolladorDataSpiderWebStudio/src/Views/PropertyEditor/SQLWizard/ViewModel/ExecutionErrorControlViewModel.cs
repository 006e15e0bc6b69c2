/*
 * Feeds the error panel after a test run. ResultSetInfo is read from the shared SQLWizardViewModel
 * on every access, so ErrorStackTrace shows whichever result set the wizard last stored. Setting
 * it writes into that same object before notifying the view.
 */
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class ExecutionErrorControlViewModel : StudioBaseViewModel
	{
		private SQLWizardViewModel sqlWizardViewModel;

		public ExecutionErrorControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.sqlWizardViewModel = sqlWizardViewModel;
		}

		public QueryResultSetInfo ResultSetInfo
		{
			get { return this.sqlWizardViewModel.ResultSetInfo; }
		}

		public string ErrorStackTrace
		{
			get {
				return this.ResultSetInfo.ErrorStackTrace;
			}
			set {
				this.ResultSetInfo.ErrorStackTrace = value;
				this.NotifyPropertyChanged("ErrorStackTrace");
			}
		}
	}
}
