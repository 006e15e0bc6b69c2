/*
 * Holds the three view models for the SQL wizard's base information page: statement type setting,
 * table browser and selected columns. The constructor builds all three from the shared context.
 * The statement-type and column view models also receive the wizard view model, which links them,
 * while the table browser receives the config field and an empty string. GetTableNames forwards a
 * lookup to the table browser and runs the optional callback once that lookup completes.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
    public class BaseInfoWizardDialogPageViewModel : StudioBaseViewModel
    {
        SQLWizardViewModel sqlWizardViewModel;
        
        TableBrowserControlViewModel tableBrowserControlViewModel;
        SelectedColumnControlViewModel selectedColumnControlViewModel;
        StatementTypeSettingControlViewModel statementTypeSettingControlViewModel;

        public BaseInfoWizardDialogPageViewModel(StudioContext context, ConfigElementField field,
            SQLWizardViewModel sqlWizardViewModel)
            : base(context)
        {
            this.sqlWizardViewModel = sqlWizardViewModel;

            this.statementTypeSettingControlViewModel = new StatementTypeSettingControlViewModel(context, sqlWizardViewModel);
            this.tableBrowserControlViewModel = new TableBrowserControlViewModel(context, field, "");
            this.selectedColumnControlViewModel = new SelectedColumnControlViewModel(context, sqlWizardViewModel);
        }

        public TableBrowserControlViewModel TableBrowserControlViewModel
        {
            get { return tableBrowserControlViewModel; }
        }

        public SelectedColumnControlViewModel SelectedColumnControlViewModel
        {
            get { return selectedColumnControlViewModel; }
        }

        public StatementTypeSettingControlViewModel StatementTypeSettingControlViewModel
        {
            get { return statementTypeSettingControlViewModel; }
        }

        /// <summary>
        /// A null callbackAction is allowed: the wrapping lambda skips it, so the table browser
        /// always receives a non-null callback.
        /// </summary>
        public void GetTableNames(string tableName, System.Action callbackAction)
        {
            tableBrowserControlViewModel.GetTableNames (tableName, () => {
                if (callbackAction != null)
                {
                    callbackAction ();
                }
            });
        }
    }
}
