/*
 * Builds a WizardDialog from a WizardPropertyConfigurator, with one page for each group key except
 * "default", and fills each page's banner and config form from the configurator. Each page
 * re-evaluates the dialog's buttons whenever its config form reports an update, but only while it
 * is the page on screen.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {

    public static class PropertyConfigWizardHelper {

        public static WizardDialog CreateWizard(WizardPropertyConfigurator configurator, PageCreateHandler pageCreateHandler) {
            var wizard = new WizardDialog();
            foreach (var groupKey in configurator.GetGroupKeys()) {
                if ("default".Equals(groupKey)) {
                    continue;
                }
                var page = pageCreateHandler(groupKey);
                page.BannerTitle = configurator.GetLabel(groupKey);
                page.BannerDescription = configurator.GetDescription(groupKey);
                page.PropertyConfigForm.EditorContext = configurator.EditorContext;
                page.PropertyConfigForm.ConfigElementFields = configurator.GetConfigElementFields(groupKey);
                // The handler captures this iteration's page, because page is declared inside the
                // loop.
                page.ConfigFormUpdated += delegate {
                    SetWizardButtons(wizard, page);
                };
                wizard.Append(page);
            }
            return wizard;
        }

        private static void SetWizardButtons(WizardDialog wizard, PropertyConfigWizardPage page) {
            if (wizard.CurrentPage == page) {
                wizard.ButtonModel.IsBackEnabled = wizard.HasPreviousPage;
                // Next stays disabled while the page reports any error, even when a following page
                // exists.
                wizard.ButtonModel.IsNextEnabled = wizard.HasNextPage && page.Errors.Count == 0;
                wizard.ButtonModel.IsFinishEnabled = page.CanFinish;
            }
        }

    }

}
