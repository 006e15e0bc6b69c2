/*
 * Panel for a monthly holiday pattern that re-runs its view model's validation on every text
 * change. DataContext must hold a MonthlyPatternViewModel, or the cast throws.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public partial class MonthlyPatternPanel : UserControl
    {

        #region Ctor

        public MonthlyPatternPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handling Methods

        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = (MonthlyPatternViewModel)DataContext;
            viewModel.ValidationService.Validate();
        }

        #endregion

    }
}
