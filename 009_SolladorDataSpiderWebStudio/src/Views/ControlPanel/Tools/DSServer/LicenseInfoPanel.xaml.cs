/*
 * Lists licensed server components and option components in two grids. Only one row stays selected
 * across both grids. The chosen component is wrapped and handed to LicenseViewModel for the detail
 * view. For OEM licenses, both grids hide their Type column.
 */
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Windows.Controls;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// 라이선스 정보 Panel
    /// </summary>
    public partial class LicenseInfoPanel
    {
        private readonly LicenseViewModel viewModel;

        public LicenseInfoPanel()
        {
            InitializeComponent();

            viewModel = new LicenseViewModel();
            DataContext = viewModel;

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Type column is shown only when the license is not OEM; both grids get the same
            // setting.
            var oemVisiblity = viewModel.IsNotOem ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            ServerComponentGrid.Columns["Type"].Visibility = oemVisiblity;
            OptionComponentGrid.Columns["Type"].Visibility = oemVisiblity;
        }

        private void OnSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only newly added selections update the details; an event that only removes rows
            // changes nothing.
            if (e.NewSelectedItems.Count > 0)
            {
                var selectedGrid = (XamGrid)sender;
                // Clearing the other grid keeps only one row selected across both lists.
                if (selectedGrid == ServerComponentGrid)
                {
                    OptionComponentGrid.SelectionSettings.SelectedRows.Clear();
                }
                else
                {
                    ServerComponentGrid.SelectionSettings.SelectedRows.Clear();
                }

                // When several rows are added at once, the first new row's data becomes the
                // selected component.
                var comp = (ComponentInfo)e.NewSelectedItems[0].Data;
                viewModel.SelectedComponent = new ComponentInfoViewModel(comp);
            }
        }
    }
}
