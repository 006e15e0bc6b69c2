using System.Linq;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Xunit;

namespace WebStudio.Tests.PropertyEditor
{
    public class SqlWizardTests
    {
        /// <summary>
        /// The statement page lists the statement's ${...} variables for a test run; a value
        /// already entered stays with its name while that name is still used.
        /// </summary>
        [Fact]
        public void TestRunListsTheStatementsVariablesAndKeepsEnteredValues()
        {
            var viewModel = new ExecutionStatementControlViewModel(null, null);
            viewModel.SqlStatement = "SELECT * FROM T WHERE A = ${a} AND B = ${b}";
            viewModel.UpdateOptionList();
            Assert.Equal(new[] { "${a}", "${b}" }, viewModel.ExecOptionList.Select(o => o.VarName));
            viewModel.ExecOptionList[0].VarValue = "1";

            viewModel.SqlStatement = "SELECT * FROM T WHERE A = ${a} AND A <> ${a}";
            viewModel.UpdateOptionList();
            Assert.Equal(new[] { "${a}" }, viewModel.ExecOptionList.Select(o => o.VarName));
            Assert.Equal("1", viewModel.ExecOptionList[0].VarValue);

            viewModel.SqlStatement = "SELECT * FROM T WHERE C = ${c} OR D = ${c}";
            viewModel.UpdateOptionList();
            Assert.Equal(new[] { "${c}" }, viewModel.ExecOptionList.Select(o => o.VarName));

            viewModel.SqlStatement = "SELECT * FROM T";
            viewModel.UpdateOptionList();
            Assert.Empty(viewModel.ExecOptionList);
        }

        /// <summary>
        /// The table browser queues its loads in the progress dialog; cancelling one cancels every
        /// queued load, and the dialog answers each cancelled load by cancelling the queue again.
        /// </summary>
        [Fact]
        public void CancellingQueuedTableLoadsCancelsThemAll()
        {
            var dialog = new ProgressDialogViewModel();
            var structure = new ProgressStatusInfo("Table", "Loading the structure");
            var contents = new ProgressStatusInfo("Table", "Loading the contents");
            foreach (var load in new[] { structure, contents })
            {
                load.StatusChanged += (s, e) => { if (e.ProgressDialogStatus == ProgressDialogStatus.Cancelled) dialog.Cancel(); };
                dialog.AddStatusInfo(load);
            }

            dialog.Cancel();

            Assert.Equal(ProgressDialogStatus.Cancelled, contents.ProgressDialogStatus);
            Assert.Null(dialog.CurrentStatusInfo);
        }
    }
}
