/*
 * Lets the user pick export categories and items, and decides whether the wizard shows the option
 * page. Choosing a node in the category tree replaces the item list on the shared
 * ExportWizardViewModel. The check-all and uncheck-all buttons pass a flag to that view model.
 * When Next is clicked, the page detaches the option page from the wizard if neither triggers nor
 * projects are selected. It puts the page back at the same slot once something is selected again.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Export Item 선택 페이지
    /// </summary>
    public partial class ExportItemSelectionPage
    {
        /// <summary>
        /// Wizard slot of the option page, used both to detach it and to reinsert it in the same
        /// place.
        /// </summary>
        private const int OptionPageIndex = 1;

        private readonly WizardDialog wizard;
        private readonly ExportWizardViewModel viewModel;
        /// <summary>
        /// Holds the option page while it is detached from the wizard; null means the page is
        /// currently in the wizard.
        /// </summary>
        private WizardDialogPage optionPage;

        public ExportItemSelectionPage(WizardDialog wizard, ExportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.wizard = wizard;
            this.viewModel = viewModel;
            DataContext = viewModel;

            BannerDescription = string.Format(DSServerStrings.ExportItemSelectionBannerDescription, ProductInfo.Abbreviation);
            // Runs before the wizard advances, so the page set is adjusted before the next page is
            // chosen.
            NextClicked += OnExportItemSelectionPageNextClicked;
        }

        private void OnExportItemSelectionPageNextClicked(object sender, CancelEventArgs e)
        {
            // Selected 된 Item이 없을 경우 Option 삭제
            if (!viewModel.IsTriggerSelected && !viewModel.IsProjectSelected)
            {
                // Guards against a second removal when the user goes Back and presses Next again
                // with nothing selected; a repeat RemoveAt(1) would drop whatever page had moved
                // into that slot.
                if (optionPage == null)
                {
                    optionPage = wizard.RemoveAt(OptionPageIndex);
                }
            }
            else
            {
                if (optionPage != null)
                {
                    wizard.Insert(OptionPageIndex, optionPage);
                    // Cleared so a later empty selection can detach the page again.
                    optionPage = null;
                }
            }
        }

        private void OnCategoryTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Tree nodes are treated as ExportCategory, and the item grid follows whichever
            // category is selected.
            var category = (ExportCategory)CategoryTree.SelectedItem;
            viewModel.ExportItems = category.ExportItems;
        }

        private void OnCheckAllButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.SetCheckedAll(true);
        }

        private void OnUncheckAllButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.SetCheckedAll(false);
        }
    }
}
