using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
#if !METROSTUDIO
using Infragistics.Controls.Grids;
#endif
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableBrowserControl : UserControl
    {
        #region Event
        public class SelectedColumnNameChangedEventArgs : EventArgs
        {
            public string ColumnName;
        }

        public event EventHandler<TableOrColumnDroppedEventArgs> TableOrColumnDropped = (sender, e) => { };
        #endregion

        #region DependencyProperty
        public static DependencyProperty SelectedTableNameProperty =
            DependencyProperty.Register("SelectedTableName", typeof(string), typeof(TableBrowserControl),
            new PropertyMetadata((d, e) => ((TableBrowserControl)d).SelectedTableNamePropertyChanged((string)e.NewValue)));

        public static DependencyProperty SelectedColumnNameProperty =
            DependencyProperty.Register("SelectedColumnName", typeof(string), typeof(TableBrowserControl),
            new PropertyMetadata((d, e) => { }));

        public static DependencyProperty IsDragEnabledProperty =
            DependencyProperty.Register("IsDragEnabled", typeof(bool), typeof(TableBrowserControl)
            , new PropertyMetadata((d, e) => ((TableBrowserControl)d).IsDragEnabledChanged((bool)e.NewValue)));
        #endregion

        public TableBrowserControl()
        {
            InitializeComponent();

            TableListPane.SelectedTableNameChanged += OnSelectedTableNameChanged;

            TabbedPanel.TableStructureTab.SelectedColumnNameChanged += OnSelectedColumnNameChanged;
            TabbedPanel.SelectedColumnNameChanged += OnSelectedColumnNameChanged;
            TabbedPanel.TableStructureTab.ColumnDropped += OnTableOrColumnDropped;
            TableListPane.TableDropped += OnTableOrColumnDropped;
        }

        #region RoutedEventHandler
        void OnTableOrColumnDropped(object sender, TableOrColumnDroppedEventArgs e)
        {
            TableOrColumnDropped(sender, e);
        }

        void OnSelectedTableNameChanged(object sender, SelectedTableNameChangedEventArgs e)
        {
            SelectedTableName = e.TableName;
        }

        void OnSelectedColumnNameChanged(object sender, SelectedColumnNameChangedEventArgs e)
        {
            SelectedColumnName = e.ColumnName;
        }
        #endregion

        #region DependencyPropertyChanged
        void SelectedTableNamePropertyChanged(string selectedTableName)
        {
            if (string.IsNullOrEmpty(selectedTableName))
            {
                return;
            }

            TableListPane.SelectRowOnXamGridTableList(selectedTableName);
        }

        void IsDragEnabledChanged(bool isDragEnabled)
        {
            TabbedPanel.TableStructureTab.DragSource.IsDraggable = isDragEnabled;
            TableListPane.DragSource.IsDraggable = isDragEnabled;
        }
        #endregion

        public string SelectedTableName
        {
            get { return (string)GetValue(SelectedTableNameProperty); }
            set { SetValue(SelectedTableNameProperty, value); }
        }

        public string SelectedColumnName
        {
            get { return (string)GetValue(SelectedColumnNameProperty); }
            set { SetValue(SelectedColumnNameProperty, value); }
        }

        public TableStructureItem[] CurrentStructureItems
        {
            get
            {
                if (!(DataContext is TableBrowserControlViewModel))
                {
                    return null;
                }

                TableBrowserControlViewModel viewModel = (TableBrowserControlViewModel)DataContext;
                return viewModel.TabbedPanelViewModel.TableStructureTabViewModel.TableStructureItems.ToArray();
            }
        }

        public bool IsDragEnabled
        {
            get { return (bool)GetValue(IsDragEnabledProperty); }
            set { SetValue(IsDragEnabledProperty, value); }
        }
    }
}
