/*
 * Backs the statement-type selector of the write-mode SQL wizard. It maps a list index to a
 * statement type and back, using the option order Insert, Update, Delete. The chosen type is
 * stored in the shared SQLWizardViewModel, not in this object.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
    using Sollador.DataSpider.WebStudio.Models;
    using Sollador.DataSpider.WebStudio.Models.SQLWizard;
    using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
    using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

    public class StatementTypeSettingControlViewModel : StudioBaseViewModel
    {
        private SQLWizardViewModel sqlWizardViewModel;

        /// <summary>
        /// The order here must match the index mapping in UpdateStmtTypeIndex: 0 Insert, 1 Update,
        /// 2 Delete.
        /// </summary>
        private readonly string[] stmtTypeOptions = {	SQLWizardStrings.StatementTypeInsert,
														SQLWizardStrings.StatementTypeUpdate,
                                                        SQLWizardStrings.StatementTypeDelete,
                                                    };

        public StatementTypeSettingControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
            : base(context)
        {
            this.sqlWizardViewModel = sqlWizardViewModel;
        }

        public int UpdateStmtTypeIndex
        {
            get
            {
                // Any other type, such as Select, is shown as index 0, the Insert option.
                switch (sqlWizardViewModel.SqlStatementType)
                {
                    case StatementType.Insert:
                        return 0;
                    case StatementType.Update:
                        return 1;
                    case StatementType.Delete:
                        return 2;
                    default:
                        return 0;
                }
            }
            set
            {
                int index = value;

                // An index outside 0 to 2 is ignored and the current statement type stays as it
                // was.
                switch (index)
                {
                    case 0:
                        sqlWizardViewModel.SqlStatementType = StatementType.Insert;
                        break;
                    case 1:
                        sqlWizardViewModel.SqlStatementType = StatementType.Update;
                        break;
                    case 2:
                        sqlWizardViewModel.SqlStatementType = StatementType.Delete;
                        break;
                    default:
                        break;
                }
            }
        }

        public string[] UpdateStmtTypeOptions
        {
            get { return stmtTypeOptions; }
        }

        public StatementType CurrentSqlStatementType
        {
            get { return sqlWizardViewModel.SqlStatementType; }
        }
    }
}
