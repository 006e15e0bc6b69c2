/*
 * Assembles the execution page of the SQL wizard from three sub view models for the statement, the
 * result and the error, each built here with the same SQLWizardViewModel. Because they share it,
 * the result set that the statement view model stores after running SQL is what the result and
 * error view models later read.
 */
using Sollador.DataSpider.WebStudio.Models;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class ExecutionInfoWizardDialogPageViewModel : StudioBaseViewModel
	{
		ExecutionStatementControlViewModel executionStatementControlViewModel;

		ExecutionResultControlViewModel executionResultControlViewModel;

		ExecutionErrorControlViewModel executionErrorControlViewModel;

		public ExecutionInfoWizardDialogPageViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.executionStatementControlViewModel = new ExecutionStatementControlViewModel(context, sqlWizardViewModel);
			this.executionResultControlViewModel = new ExecutionResultControlViewModel(context, sqlWizardViewModel);
			this.executionErrorControlViewModel = new ExecutionErrorControlViewModel(context, sqlWizardViewModel);
		}

		public ExecutionStatementControlViewModel ExecutionStatementControlViewModel
		{
			get { return this.executionStatementControlViewModel; }
		}

		public ExecutionResultControlViewModel ExecutionResultControlViewModel
		{
			get { return this.executionResultControlViewModel; }
		}

		public ExecutionErrorControlViewModel ExecutionErrorControlViewModel
		{
			get { return this.executionErrorControlViewModel; }
		}
	}
}
