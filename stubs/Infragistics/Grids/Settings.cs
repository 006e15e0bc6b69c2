// Stands in for the Infragistics grid's settings objects: SelectionSettings, EditingSettings,
// AddNewRowSettings and SortingSettings.
using System.Windows;

namespace Infragistics.Controls.Grids
{
    public class SelectionSettings : DependencyObject
    {
        public static readonly DependencyProperty RowSelectionProperty = DependencyProperty.Register(
            "RowSelection", typeof(SelectionType), typeof(SelectionSettings), new PropertyMetadata(SelectionType.Multiple));

        public static readonly DependencyProperty CellClickActionProperty = DependencyProperty.Register(
            "CellClickAction", typeof(CellSelectionAction), typeof(SelectionSettings), new PropertyMetadata(CellSelectionAction.SelectCell));

        public SelectionSettings()
        {
            this.SelectedRows = new SelectedRowsCollection();
            this.SelectedCells = new SelectedCellsCollection();
        }

        public SelectionType RowSelection
        {
            get { return (SelectionType)GetValue(RowSelectionProperty); }
            set { SetValue(RowSelectionProperty, value); }
        }

        public CellSelectionAction CellClickAction
        {
            get { return (CellSelectionAction)GetValue(CellClickActionProperty); }
            set { SetValue(CellClickActionProperty, value); }
        }

        public SelectedRowsCollection SelectedRows { get; }

        public SelectedCellsCollection SelectedCells { get; }
    }

    public class EditingSettings : DependencyObject
    {
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
            "AllowEditing", typeof(EditingType), typeof(EditingSettings), new PropertyMetadata(EditingType.None));

        public static readonly DependencyProperty IsMouseActionEditingEnabledProperty = DependencyProperty.Register(
            "IsMouseActionEditingEnabled", typeof(MouseEditingAction), typeof(EditingSettings), new PropertyMetadata(MouseEditingAction.DoubleMouseClick));

        public static readonly DependencyProperty IsEnterKeyEditingEnabledProperty = DependencyProperty.Register(
            "IsEnterKeyEditingEnabled", typeof(bool), typeof(EditingSettings), new PropertyMetadata(false));

        public static readonly DependencyProperty IsF2EditingEnabledProperty = DependencyProperty.Register(
            "IsF2EditingEnabled", typeof(bool), typeof(EditingSettings), new PropertyMetadata(true));

        public static readonly DependencyProperty IsOnCellActiveEditingEnabledProperty = DependencyProperty.Register(
            "IsOnCellActiveEditingEnabled", typeof(bool), typeof(EditingSettings), new PropertyMetadata(false));

        public EditingType AllowEditing
        {
            get { return (EditingType)GetValue(AllowEditingProperty); }
            set { SetValue(AllowEditingProperty, value); }
        }

        public MouseEditingAction IsMouseActionEditingEnabled
        {
            get { return (MouseEditingAction)GetValue(IsMouseActionEditingEnabledProperty); }
            set { SetValue(IsMouseActionEditingEnabledProperty, value); }
        }

        public bool IsEnterKeyEditingEnabled
        {
            get { return (bool)GetValue(IsEnterKeyEditingEnabledProperty); }
            set { SetValue(IsEnterKeyEditingEnabledProperty, value); }
        }

        public bool IsF2EditingEnabled
        {
            get { return (bool)GetValue(IsF2EditingEnabledProperty); }
            set { SetValue(IsF2EditingEnabledProperty, value); }
        }

        public bool IsOnCellActiveEditingEnabled
        {
            get { return (bool)GetValue(IsOnCellActiveEditingEnabledProperty); }
            set { SetValue(IsOnCellActiveEditingEnabledProperty, value); }
        }
    }

    public class AddNewRowSettings : DependencyObject
    {
        public static readonly DependencyProperty AllowAddNewRowProperty = DependencyProperty.Register(
            "AllowAddNewRow", typeof(AddNewRowLocation), typeof(AddNewRowSettings), new PropertyMetadata(AddNewRowLocation.None));

        internal XamGrid Owner;

        public AddNewRowLocation AllowAddNewRow
        {
            get { return (AddNewRowLocation)GetValue(AllowAddNewRowProperty); }
            set { SetValue(AllowAddNewRowProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (this.Owner != null)
                this.Owner.RebuildRows();
        }
    }

    /// <summary>Whether clicking a header sorts; this stand-in does not sort, so it is off.</summary>
    public class SortingSettings : DependencyObject
    {
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(
            "AllowSorting", typeof(bool), typeof(SortingSettings), new PropertyMetadata(false));

        public bool AllowSorting
        {
            get { return (bool)GetValue(AllowSortingProperty); }
            set { SetValue(AllowSortingProperty, value); }
        }
    }
}
