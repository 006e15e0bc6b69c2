/*
 * Decides what the result panel shows from the shared wizard state. A SELECT statement turns on
 * the data table, and any other statement type turns on the update message instead, so exactly one
 * of the two flags is true at a time. Both flags are computed on each read and raise no change
 * notification of their own.
 */
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class ExecutionResultControlViewModel : StudioBaseViewModel
	{

		private SQLWizardViewModel sqlWizardViewModel;

		public ExecutionResultControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.sqlWizardViewModel = sqlWizardViewModel;
		}

		public QueryResultSetInfo ResultSetInfo
		{
			get { return this.sqlWizardViewModel.ResultSetInfo; }
		}

		public bool IsDataTableVisible
		{
			get {
				return this.sqlWizardViewModel.SqlStatementType == StatementType.Select;
			}
		}

		public string UpdatedMessage
		{
			get {
				return this.ResultSetInfo.UpdatedMessage;
			}
		}

		public bool IsUpdateMessageVisible
		{
			get {
				return this.sqlWizardViewModel.SqlStatementType != StatementType.Select;
			}
		}
	}
}
