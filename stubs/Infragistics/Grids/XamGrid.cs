// Stands in for Infragistics' XamGrid: a grid that shows its ItemsSource, one row per item, in its
// Columns (made from the items' properties when AutoGenerateColumns and none are given), under a
// header whose column edges resize the columns. A click makes a cell active and selects its row or
// the cell (SelectionSettings); cells are edited (EditingSettings) by mouse, F2 or Enter, or
// through EnterEditMode and ExitEditMode, with events before and after each step; the Delete key
// removes the selected rows' items (DeleteKeyAction, RowDeleting); an add-new row at the top
// (AddNewRowSettings) adds its item when its editing ends (RowAdding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Controls.Grids.Primitives;

namespace Infragistics.Controls.Grids
{
    [TemplatePart(Name = "PART_Panel", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Header", Type = typeof(Border))]
    [TemplatePart(Name = "PART_Scroll", Type = typeof(ScrollViewer))]
    public class XamGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(XamGrid), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(
            "AutoGenerateColumns", typeof(bool), typeof(XamGrid), new PropertyMetadata(true, (d, e) => ((XamGrid)d).RebuildRows()));

        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register(
            "ColumnWidth", typeof(ColumnWidth), typeof(XamGrid), new PropertyMetadata(ColumnWidth.Auto, (d, e) => ((XamGrid)d).OnColumnLookChanged()));

        public static readonly DependencyProperty HeaderVisibilityProperty = DependencyProperty.Register(
            "HeaderVisibility", typeof(Visibility), typeof(XamGrid), new PropertyMetadata(Visibility.Visible, (d, e) => ((XamGrid)d).UpdateHeaderVisibility()));

        public static readonly DependencyProperty DeleteKeyActionProperty = DependencyProperty.Register(
            "DeleteKeyAction", typeof(DeleteKeyAction), typeof(XamGrid), new PropertyMetadata(DeleteKeyAction.None));

        private readonly List<Column> _generatedColumns = new List<Column>();
        private readonly Dictionary<string, List<Column>> _bandColumns = new Dictionary<string, List<Column>>();
        private readonly Dictionary<RowBase, CellsPanel> _panels = new Dictionary<RowBase, CellsPanel>();
        private readonly HeaderPanel _headerPanel = new HeaderPanel();
        private readonly StackPanel _rowsPanel = new StackPanel();
        private SelectionSettings _selectionSettings;
        private EditingSettings _editingSettings;
        private AddNewRowSettings _addNewRowSettings;
        private Panel _panel;
        private Border _headerHost;
        private ScrollViewer _scroll;
        private Cell _activeCell;
        private Cell _editingCell;
        private FrameworkElement _editor;
        private Row _anchorRow;
        private AddNewRow _addNewRow;
        private bool _widthsPending;

        static XamGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamGrid), new FrameworkPropertyMetadata(typeof(XamGrid)));
        }

        public XamGrid()
        {
            this.Columns = new ColumnCollection();
            this.Columns.CollectionChanged += this.OnColumnsChanged;
            this.ColumnLayouts = new ColumnLayoutCollection();
            this.ColumnLayouts.CollectionChanged += (s, e) => this.OnLayoutsChanged();
            this.Rows = new RowCollection();
            this.RowsManager = new XamGridRowsManager(this);
            this.SelectionSettings = new SelectionSettings();
            this.EditingSettings = new EditingSettings();
            this.AddNewRowSettings = new AddNewRowSettings();
            this.SortingSettings = new SortingSettings();
            this.Focusable = true;
        }

        public event EventHandler<CellClickedEventArgs> CellDoubleClicked;

        public event EventHandler<BeginEditingCellEventArgs> CellEnteringEditMode;

        public event EventHandler<EditingCellEventArgs> CellEnteredEditMode;

        public event EventHandler<ExitEditingCellEventArgs> CellExitingEditMode;

        public event EventHandler<CellExitedEditingEventArgs> CellExitedEditMode;

        public event EventHandler<CellControlAttachedEventArgs> CellControlAttached;

        public event EventHandler<CancellableRowEventArgs> RowDeleting;

        /// <summary>Raised, as RowDeleting, for each row the Delete key is about to remove.</summary>
        public event EventHandler<CancellableRowEventArgs> RowsDeleting;

        public event EventHandler<CancellableRowAddingEventArgs> RowAdding;

        public event EventHandler<CancellableColumnResizingEventArgs> ColumnResizing;

        public event EventHandler<ColumnResizedEventArgs> ColumnResized;

        public event EventHandler<SelectionCollectionChangedEventArgs<SelectedRowsCollection>> SelectedRowsCollectionChanged;

        public event EventHandler<SelectionCollectionChangedEventArgs<SelectedCellsCollection>> SelectedCellsCollectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AutoGenerateColumns
        {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }

        /// <summary>The width of the columns that set none.</summary>
        public ColumnWidth ColumnWidth
        {
            get { return (ColumnWidth)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }

        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        public DeleteKeyAction DeleteKeyAction
        {
            get { return (DeleteKeyAction)GetValue(DeleteKeyActionProperty); }
            set { SetValue(DeleteKeyActionProperty, value); }
        }

        public ColumnCollection Columns { get; }

        /// <summary>Columns for items of a named type, or for child items in a named property.</summary>
        public ColumnLayoutCollection ColumnLayouts { get; }

        /// <summary>The data rows, in the items' order.</summary>
        public RowCollection Rows { get; }

        public SelectionSettings SelectionSettings
        {
            get { return this._selectionSettings; }
            set
            {
                if (this._selectionSettings != null)
                {
                    this._selectionSettings.SelectedRows.Grid = null;
                    this._selectionSettings.SelectedCells.Grid = null;
                }
                this._selectionSettings = value ?? new SelectionSettings();
                this._selectionSettings.SelectedRows.Grid = this;
                this._selectionSettings.SelectedCells.Grid = this;
                this.UpdateLooks();
            }
        }

        public EditingSettings EditingSettings
        {
            get { return this._editingSettings; }
            set { this._editingSettings = value ?? new EditingSettings(); }
        }

        public AddNewRowSettings AddNewRowSettings
        {
            get { return this._addNewRowSettings; }
            set
            {
                if (this._addNewRowSettings != null)
                    this._addNewRowSettings.Owner = null;
                this._addNewRowSettings = value ?? new AddNewRowSettings();
                this._addNewRowSettings.Owner = this;
                this.RebuildRows();
            }
        }

        public SortingSettings SortingSettings { get; set; }

        /// <summary>The cell that has the grid's attention (keyboard, editing), or null.</summary>
        public Cell ActiveCell
        {
            get { return this._activeCell; }
            set
            {
                if (this._activeCell == value)
                    return;
                Cell old = this._activeCell;
                this._activeCell = value;
                if (old != null && old.Control != null)
                    old.Control.UpdateLook();
                if (value != null && value.Control != null)
                    value.Control.UpdateLook();
                if (value != null && this._editingCell == null && this.EditingSettings.IsOnCellActiveEditingEnabled)
                    this.EnterEditMode(value);
            }
        }

        protected XamGridRowsManager RowsManager { get; private set; }

        /// <summary>The panel that holds the header and the rows.</summary>
        protected Panel Panel
        {
            get
            {
                if (this._panel == null)
                    this.ApplyTemplate();
                return this._panel;
            }
        }

        internal AddNewRow AddNewRowInternal
        {
            get { return this._addNewRow; }
        }

        public override void OnApplyTemplate()
        {
            if (this._headerHost != null)
                this._headerHost.Child = null;
            if (this._scroll != null)
            {
                this._scroll.Content = null;
                this._scroll.ScrollChanged -= this.OnScrollChanged;
            }
            base.OnApplyTemplate();
            this._panel = this.GetTemplateChild("PART_Panel") as Panel;
            this._headerHost = this.GetTemplateChild("PART_Header") as Border;
            this._scroll = this.GetTemplateChild("PART_Scroll") as ScrollViewer;
            if (this._headerHost != null)
                this._headerHost.Child = this._headerPanel;
            if (this._scroll != null)
            {
                this._scroll.Content = this._rowsPanel;
                this._scroll.ScrollChanged += this.OnScrollChanged;
            }
            this.UpdateHeaderVisibility();
        }

        #region Editing

        /// <summary>Edits the active cell.</summary>
        public bool EnterEditMode()
        {
            return this._activeCell != null && this.EnterEditMode(this._activeCell);
        }

        /// <summary>Edits the first cell of the row that may be edited.</summary>
        public bool EnterEditMode(Row row)
        {
            foreach (Cell cell in row.Cells)
                if (cell.Column.Visibility == Visibility.Visible && !cell.Column.IsReadOnly)
                    return this.EnterEditMode(cell);
            return false;
        }

        public bool EnterEditMode(Row row, CellBase cell)
        {
            return this.EnterEditMode(cell);
        }

        /// <summary>
        /// Edits the cell, if editing is allowed and its column is not read-only: the cell being
        /// edited ends first (kept), CellEnteringEditMode may refuse, then the cell shows its editor
        /// and CellEnteredEditMode reports it.
        /// </summary>
        public bool EnterEditMode(CellBase cellBase)
        {
            Cell cell = cellBase as Cell;
            if (cell == null || cell.Row.Grid != this || this.EditingSettings.AllowEditing == EditingType.None || cell.Column.IsReadOnly)
                return false;
            if (this._editingCell == cell)
                return true;
            if (this._editingCell != null)
            {
                bool sameAddRow = this._editingCell.Row is AddNewRow && this._editingCell.Row == cell.Row;
                if (!this.ExitEditModeCore(false, !sameAddRow))
                    return false;
            }
            BeginEditingCellEventArgs begin = new BeginEditingCellEventArgs(cell);
            EventHandler<BeginEditingCellEventArgs> entering = this.CellEnteringEditMode;
            if (entering != null)
                entering(this, begin);
            // A handler may have moved the editing to another cell.
            if (begin.Cancel || this._editingCell != null)
                return false;
            this._editingCell = cell;
            this.ActiveCell = cell;
            this._editor = cell.Column.CreateEditor(cell);
            if (cell.Control != null)
            {
                cell.Control.Content = this._editor;
                cell.Control.BringIntoView();
            }
            FrameworkElement editor = this._editor;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                if (this._editor == editor)
                    FocusFirst(editor);
            }));
            EventHandler<EditingCellEventArgs> entered = this.CellEnteredEditMode;
            if (entered != null)
                entered(this, new EditingCellEventArgs(cell, this._editor));
            return true;
        }

        /// <summary>
        /// Ends the editing: CellExitingEditMode may refuse; unless cancelled the editor's values are
        /// written to the data; the cell shows its value again and CellExitedEditMode reports it. Leaving
        /// the add-new row offers its item to RowAdding.
        /// </summary>
        public bool ExitEditMode(bool cancel)
        {
            return this.ExitEditModeCore(cancel, true);
        }

        private bool ExitEditModeCore(bool cancel, bool commitAddRow)
        {
            Cell cell = this._editingCell;
            if (cell == null)
                return true;
            FrameworkElement editor = this._editor;
            ExitEditingCellEventArgs exiting = new ExitEditingCellEventArgs(cell, editor, cancel);
            EventHandler<ExitEditingCellEventArgs> handler = this.CellExitingEditMode;
            if (handler != null)
                handler(this, exiting);
            if (exiting.Cancel || this._editingCell != cell)
                return false;
            if (!cancel)
                UpdateSources(editor);
            bool hadFocus = editor != null && editor.IsKeyboardFocusWithin;
            this._editingCell = null;
            this._editor = null;
            if (cell.Control != null)
                cell.Control.Content = cell.Column.CreateDisplay(cell);
            if (hadFocus)
                this.Focus();
            EventHandler<CellExitedEditingEventArgs> exited = this.CellExitedEditMode;
            if (exited != null)
                exited(this, new CellExitedEditingEventArgs(cell));
            if (commitAddRow && cell.Row is AddNewRow)
                this.CommitAddNewRow();
            return true;
        }

        /// <summary>Gives the keyboard focus to the element or its first focusable descendant.</summary>
        private static bool FocusFirst(DependencyObject element)
        {
            UIElement ui = element as UIElement;
            if (ui != null && ui.Focusable && ui.IsEnabled && ui.IsVisible && ui.Focus())
            {
                TextBox box = ui as TextBox;
                if (box != null)
                    box.SelectAll();
                return true;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                if (FocusFirst(VisualTreeHelper.GetChild(element, i)))
                    return true;
            return false;
        }

        /// <summary>Writes every two-way binding in the editor back to its source.</summary>
        private static void UpdateSources(DependencyObject element)
        {
            if (element == null)
                return;
            LocalValueEnumerator values = element.GetLocalValueEnumerator();
            while (values.MoveNext())
            {
                BindingExpression expression = BindingOperations.GetBindingExpression(element, values.Current.Property);
                if (expression != null && (expression.ParentBinding.Mode == BindingMode.TwoWay || expression.ParentBinding.Mode == BindingMode.OneWayToSource))
                    expression.UpdateSource();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                UpdateSources(VisualTreeHelper.GetChild(element, i));
        }

        /// <summary>Offers the add-new row's item to RowAdding; unless refused, adds it to the items and starts a new one.</summary>
        private void CommitAddNewRow()
        {
            AddNewRow row = this._addNewRow;
            if (row == null)
                return;
            CancellableRowAddingEventArgs args = new CancellableRowAddingEventArgs(row);
            EventHandler<CancellableRowAddingEventArgs> handler = this.RowAdding;
            if (handler != null)
                handler(this, args);
            IList list = this.ItemsSource as IList;
            if (!args.Cancel && list != null && !list.IsFixedSize && !list.IsReadOnly)
            {
                object data = row.Data;
                row.Data = this.CreateNewItem();
                this.ForgetPanel(row);
                list.Add(data);
                if (!(this.ItemsSource is INotifyCollectionChanged))
                    this.RebuildRows();
            }
            else
            {
                this.ForgetPanel(row);
                this.RefreshPanels();
            }
        }

        #endregion

        /// <summary>Brings the cell's row into view.</summary>
        public void ScrollCellIntoView(CellBase cell)
        {
            CellsPanel panel;
            if (cell != null && this._panels.TryGetValue(cell.Row, out panel))
                panel.BringIntoView();
        }

        #region Rows and columns

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamGrid grid = (XamGrid)d;
            INotifyCollectionChanged old = e.OldValue as INotifyCollectionChanged;
            if (old != null)
                old.CollectionChanged -= grid.OnItemsCollectionChanged;
            INotifyCollectionChanged observable = e.NewValue as INotifyCollectionChanged;
            if (observable != null)
                observable.CollectionChanged += grid.OnItemsCollectionChanged;
            if (grid._addNewRow != null)
                grid._addNewRow = null;
            foreach (Column column in grid._generatedColumns)
                grid.Columns.Remove(column);
            grid._generatedColumns.Clear();
            grid.RebuildRows();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(this.RebuildRows));
                return;
            }
            this.RebuildRows();
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Column column in this.Columns)
                column.Grid = this;
            this.ForgetAllPanels();
            this.RefreshPanels();
        }

        internal void OnLayoutsChanged()
        {
            foreach (ColumnLayout layout in this.ColumnLayouts)
            {
                layout.Grid = this;
                foreach (Column column in layout.Columns)
                    column.Grid = this;
            }
            this.ForgetAllPanels();
            this.RefreshPanels();
        }

        /// <summary>
        /// The columns of a row: those of the layout for its child collection (else made from its
        /// item's properties) in a child band, those of the layout named after its item's type
        /// (or a base type), else the grid's.
        /// </summary>
        internal IList<Column> ColumnsFor(Row row)
        {
            if (row.BandKey != null)
            {
                ColumnLayout byKey = this.ColumnLayouts[row.BandKey];
                if (byKey != null)
                    return byKey.Columns;
                List<Column> generated;
                if (!this._bandColumns.TryGetValue(row.BandKey, out generated))
                {
                    generated = new List<Column>();
                    if (row.Data != null)
                        foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(row.Data))
                            if (!IsChildCollection(property))
                                generated.Add(new TextColumn { Key = property.Name, IsReadOnly = property.IsReadOnly, Grid = this });
                    this._bandColumns.Add(row.BandKey, generated);
                }
                return generated;
            }
            for (Type t = row.Data == null ? null : row.Data.GetType(); t != null; t = t.BaseType)
                foreach (ColumnLayout layout in this.ColumnLayouts)
                    if (layout.TargetTypeName == t.Name)
                        return layout.Columns;
            return this.Columns;
        }

        /// <summary>
        /// The child bands of a row: one per child collection property of its item that a layout's
        /// Key names, or, with AutoGenerateColumns, per child collection property at all.
        /// </summary>
        internal ChildBandCollection CreateChildBands(Row row)
        {
            List<ChildBand> bands = new List<ChildBand>();
            if (row.Data != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(row.Data))
                {
                    if (!IsChildCollection(property) || (!this.AutoGenerateColumns && this.ColumnLayouts[property.Name] == null))
                        continue;
                    IEnumerable items = property.GetValue(row.Data) as IEnumerable;
                    if (items == null)
                        continue;
                    RowCollection rows = new RowCollection();
                    foreach (object item in items)
                        rows.Add(new Row(this, item) { BandKey = property.Name });
                    bands.Add(new ChildBand(property.Name, rows));
                }
            }
            return new ChildBandCollection(bands);
        }

        private static bool IsChildCollection(PropertyDescriptor property)
        {
            return property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType);
        }

        internal void OnColumnLookChanged()
        {
            this.ForgetAllPanels();
            this.RefreshPanels();
        }

        /// <summary>Makes the rows match the items, keeping the rows (and their selection) of items still there.</summary>
        internal void RebuildRows()
        {
            IEnumerable source = this.ItemsSource;
            if (this.AutoGenerateColumns && this.Columns.Count == 0 && source != null)
                this.GenerateColumns();
            Dictionary<object, Queue<Row>> old = new Dictionary<object, Queue<Row>>(ReferenceEqualityComparer.Instance);
            foreach (Row row in this.Rows)
            {
                if (row.Data == null)
                    continue;
                Queue<Row> same;
                if (!old.TryGetValue(row.Data, out same))
                    old.Add(row.Data, same = new Queue<Row>());
                same.Enqueue(row);
            }
            this.Rows.Clear();
            if (source != null)
            {
                foreach (object item in source)
                {
                    Queue<Row> same;
                    Row row = item != null && old.TryGetValue(item, out same) && same.Count > 0 ? same.Dequeue() : new Row(this, item);
                    row.ResetChildBands();
                    this.Rows.Add(row);
                }
            }
            if (this.AddNewRowSettings != null && this.AddNewRowSettings.AllowAddNewRow == AddNewRowLocation.Top && source != null)
            {
                if (this._addNewRow == null)
                {
                    object data = this.CreateNewItem();
                    if (data != null)
                        this._addNewRow = new AddNewRow(this, data);
                }
            }
            else
            {
                if (this._editingCell != null && this._editingCell.Row == this._addNewRow)
                    this.DropEditing();
                this._addNewRow = null;
            }

            // Rows that are gone leave the selection and may no longer be active or edited.
            HashSet<Row> live = new HashSet<Row>(this.ShownRows());
            if (this._addNewRow != null)
                live.Add(this._addNewRow);
            this.SelectionSettings.SelectedRows.Replace(this.SelectionSettings.SelectedRows.Where(live.Contains).ToList());
            this.SelectionSettings.SelectedCells.Replace(this.SelectionSettings.SelectedCells.Where(c => live.Contains(c.Row)).ToList());
            if (this._editingCell != null && !live.Contains(this._editingCell.Row))
                this.DropEditing();
            if (this._activeCell != null && !live.Contains(this._activeCell.Row))
                this.ActiveCell = null;
            foreach (RowBase row in this._panels.Keys.ToList())
                if (!(row is Row) || !live.Contains((Row)row))
                    this.ForgetPanel(row);
            this.RefreshPanels();
        }

        /// <summary>Ends editing without events, when the edited row has gone.</summary>
        private void DropEditing()
        {
            this._editingCell = null;
            this._editor = null;
        }

        /// <summary>A new item of the items' element type, made with its parameterless constructor; or null.</summary>
        private object CreateNewItem()
        {
            Type type = ItemType(this.ItemsSource);
            if (type == null || type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            return Activator.CreateInstance(type);
        }

        private static Type ItemType(IEnumerable source)
        {
            if (source == null)
                return null;
            foreach (Type i in source.GetType().GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return i.GetGenericArguments()[0];
            foreach (object item in source)
                if (item != null)
                    return item.GetType();
            return null;
        }

        /// <summary>One text column per public property of the items.</summary>
        private void GenerateColumns()
        {
            Type type = ItemType(this.ItemsSource);
            if (type == null)
                return;
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
            {
                if (IsChildCollection(property))
                    continue;
                TextColumn column = new TextColumn { Key = property.Name, IsReadOnly = property.IsReadOnly };
                this._generatedColumns.Add(column);
                this.Columns.Add(column);
            }
        }

        private void ForgetPanel(RowBase row)
        {
            CellsPanel panel;
            if (!this._panels.TryGetValue(row, out panel))
                return;
            this._panels.Remove(row);
            Row dataRow = row as Row;
            if (dataRow != null)
            {
                if (dataRow.Control == panel)
                    dataRow.Control = null;
                foreach (UIElement child in panel.Children)
                {
                    CellControl control = child as CellControl;
                    if (control != null && control.Cell.Control == control)
                        control.Cell.Control = null;
                }
            }
            panel.Children.Clear();
        }

        private void ForgetAllPanels()
        {
            foreach (RowBase row in this._panels.Keys.ToList())
                this.ForgetPanel(row);
        }

        /// <summary>Shows the header and a panel per row (the add-new row first), making the panels that are missing.</summary>
        private void RefreshPanels()
        {
            this._headerPanel.Children.Clear();
            foreach (Column column in this.Columns)
                if (column.Visibility == Visibility.Visible)
                    this._headerPanel.Children.Add(new HeaderCell(column));
            this._rowsPanel.Children.Clear();
            List<Cell> attached = new List<Cell>();
            if (this._addNewRow != null)
                this._rowsPanel.Children.Add(this.PanelFor(this._addNewRow, attached));
            foreach (Row row in this.Rows)
                this.AddPanels(row, 0, attached);
            this.ScheduleColumnWidths();
            EventHandler<CellControlAttachedEventArgs> handler = this.CellControlAttached;
            if (handler != null)
                foreach (Cell cell in attached)
                    handler(this, new CellControlAttachedEventArgs(cell));
        }

        /// <summary>Shows the row and, indented below it, the rows of its child bands.</summary>
        private void AddPanels(Row row, int depth, List<Cell> attached)
        {
            CellsPanel panel = this.PanelFor(row, attached);
            panel.Margin = new Thickness(16 * depth, 0, 0, 0);
            this._rowsPanel.Children.Add(panel);
            // Every child band's rows are shown here under their parent, 16 more units in per
            // level, and they cannot be collapsed; in the Infragistics grid a parent row starts
            // collapsed and its child bands show only once it is expanded.
            foreach (ChildBand band in row.ChildBands)
                foreach (Row child in band.Rows)
                    this.AddPanels(child, depth + 1, attached);
        }

        /// <summary>The data rows and the rows of their child bands, in display order.</summary>
        private IEnumerable<Row> ShownRows()
        {
            Stack<Row> pending = new Stack<Row>(this.Rows.Reverse());
            while (pending.Count > 0)
            {
                Row row = pending.Pop();
                yield return row;
                foreach (ChildBand band in row.ChildBands.Reverse())
                    foreach (Row child in band.Rows.Reverse())
                        pending.Push(child);
            }
        }

        /// <summary>
        /// A panel and its cell controls are made for every row, child rows included, whether or
        /// not the row is in view. So Cell.Control is set for each visible-column cell, and
        /// CellControlAttached fires once per such cell when its row's panel is first made. The
        /// Infragistics grid virtualizes instead: it gives controls only to the cells in view and
        /// reuses them as it scrolls, so there Cell.Control is null for cells out of view.
        /// </summary>
        private CellsPanel PanelFor(Row row, List<Cell> attached)
        {
            CellsPanel panel;
            if (this._panels.TryGetValue(row, out panel))
                return panel;
            panel = new CellsPanel(row);
            foreach (Cell cell in row.Cells)
            {
                if (cell.Column.Visibility != Visibility.Visible)
                    continue;
                CellControl control = new CellControl(cell);
                cell.Control = control;
                control.HorizontalContentAlignment = cell.Column.HorizontalContentAlignment;
                control.Content = cell == this._editingCell && this._editor != null ? this._editor : cell.Column.CreateDisplay(cell);
                control.ApplyCellStyle();
                panel.Children.Add(control);
                attached.Add(cell);
            }
            row.Control = panel;
            this._panels.Add(row, panel);
            return panel;
        }

        #endregion

        #region Column widths

        internal bool IsAutoWidth(Column column)
        {
            ColumnWidth width = column.Width.IsSet ? column.Width : this.ColumnWidth;
            return width.IsAuto;
        }

        /// <summary>Notes a column's content width; a wider one lays the columns out again.</summary>
        internal void ReportContentWidth(Column column, double width)
        {
            if (width <= column.ContentWidth)
                return;
            column.ContentWidth = width;
            this.ScheduleColumnWidths();
        }

        internal bool OnColumnResizing(Column column)
        {
            CancellableColumnResizingEventArgs args = new CancellableColumnResizingEventArgs();
            EventHandler<CancellableColumnResizingEventArgs> handler = this.ColumnResizing;
            if (handler != null)
                handler(this, args);
            return !args.Cancel;
        }

        internal void OnColumnResized(Column column)
        {
            EventHandler<ColumnResizedEventArgs> handler = this.ColumnResized;
            if (handler != null)
                handler(this, new ColumnResizedEventArgs());
        }

        private void ScheduleColumnWidths()
        {
            if (this._widthsPending)
                return;
            this._widthsPending = true;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                this._widthsPending = false;
                this.UpdateColumnWidths();
            }));
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size size = base.ArrangeOverride(arrangeBounds);
            this.UpdateColumnWidths();
            return size;
        }

        /// <summary>
        /// Pixel columns keep their width, Auto columns take their widest content (header included),
        /// and star columns share what is left of the visible width by their factors.
        /// </summary>
        private void UpdateColumnWidths()
        {
            double viewport = this._scroll != null && this._scroll.ViewportWidth > 0 ? this._scroll.ViewportWidth : this.ActualWidth;
            Dictionary<Column, double> header = new Dictionary<Column, double>();
            foreach (UIElement child in this._headerPanel.Children)
            {
                HeaderCell cell = (HeaderCell)child;
                cell.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                header[cell.Column] = cell.DesiredSize.Width;
            }
            bool changed = false;
            foreach (IList<Column> set in this.ColumnSets())
            {
                List<Column> visible = set.Where(c => c.Visibility == Visibility.Visible).ToList();
                Dictionary<Column, double> widths = new Dictionary<Column, double>();
                double fixedSum = 0, stars = 0;
                foreach (Column column in visible)
                {
                    ColumnWidth width = column.Width.IsSet ? column.Width : this.ColumnWidth;
                    if (width.IsStar)
                    {
                        stars += width.Value;
                        continue;
                    }
                    double w = width.IsAuto ? Math.Max(MinWidth(column, header), column.ContentWidth) : width.Value;
                    widths[column] = w;
                    fixedSum += w;
                }
                double left = Math.Max(0, viewport - fixedSum);
                foreach (Column column in visible)
                {
                    ColumnWidth width = column.Width.IsSet ? column.Width : this.ColumnWidth;
                    if (width.IsStar)
                        widths[column] = Math.Max(MinWidth(column, header), stars > 0 ? left * width.Value / stars : 0);
                }
                foreach (KeyValuePair<Column, double> pair in widths)
                {
                    if (Math.Abs(pair.Key.ActualWidth - pair.Value) > 0.5)
                    {
                        pair.Key.ActualWidth = pair.Value;
                        changed = true;
                    }
                }
            }
            if (!changed)
                return;
            this._headerPanel.InvalidateMeasure();
            foreach (CellsPanel panel in this._panels.Values)
                panel.InvalidateMeasure();
        }

        private static double MinWidth(Column column, Dictionary<Column, double> header)
        {
            double headerWidth;
            return Math.Max(20, header.TryGetValue(column, out headerWidth) ? headerWidth : 0);
        }

        /// <summary>The sets of columns laid out side by side: the grid's, each layout's and each child band's.</summary>
        private IEnumerable<IList<Column>> ColumnSets()
        {
            yield return this.Columns;
            foreach (ColumnLayout layout in this.ColumnLayouts)
                yield return layout.Columns;
            foreach (List<Column> band in this._bandColumns.Values)
                yield return band;
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this._headerPanel.RenderTransform = new TranslateTransform(-e.HorizontalOffset, 0);
            if (e.ViewportWidthChange != 0)
                this.UpdateColumnWidths();
        }

        private void UpdateHeaderVisibility()
        {
            if (this._headerHost != null)
                this._headerHost.Visibility = this.HeaderVisibility;
        }

        #endregion

        #region Selection

        internal void OnSelectedRowsChanged(SelectedRowsCollection previous, SelectedRowsCollection now)
        {
            foreach (Row row in previous.Concat(now).Distinct())
                this.UpdateRowLook(row);
            EventHandler<SelectionCollectionChangedEventArgs<SelectedRowsCollection>> handler = this.SelectedRowsCollectionChanged;
            if (handler != null)
                handler(this, new SelectionCollectionChangedEventArgs<SelectedRowsCollection>(previous, now));
        }

        internal void OnSelectedCellsChanged(SelectedCellsCollection previous, SelectedCellsCollection now)
        {
            foreach (Cell cell in previous.Concat(now).Distinct())
                if (cell.Control != null)
                    cell.Control.UpdateLook();
            EventHandler<SelectionCollectionChangedEventArgs<SelectedCellsCollection>> handler = this.SelectedCellsCollectionChanged;
            if (handler != null)
                handler(this, new SelectionCollectionChangedEventArgs<SelectedCellsCollection>(previous, now));
        }

        private void UpdateRowLook(Row row)
        {
            if (row.Control == null)
                return;
            foreach (UIElement child in row.Control.Children)
            {
                CellControl control = child as CellControl;
                if (control != null)
                    control.UpdateLook();
            }
        }

        private void UpdateLooks()
        {
            foreach (RowBase row in this._panels.Keys)
                if (row is Row)
                    this.UpdateRowLook((Row)row);
        }

        /// <summary>A click selects the cell's row or the cell, as SelectionSettings say (Ctrl adds or removes, Shift extends).</summary>
        private void SelectByClick(Cell cell)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;
            bool toggle = (modifiers & ModifierKeys.Control) != 0;
            bool extend = (modifiers & ModifierKeys.Shift) != 0;
            if (this.SelectionSettings.CellClickAction == CellSelectionAction.SelectRow)
            {
                SelectionType mode = this.SelectionSettings.RowSelection;
                SelectedRowsCollection rows = this.SelectionSettings.SelectedRows;
                this.SelectionSettings.SelectedCells.Clear();
                if (mode == SelectionType.Multiple && extend && this._anchorRow != null && this.Rows.Contains(this._anchorRow) && this.Rows.Contains(cell.Row))
                {
                    int anchorIndex = this.Rows.IndexOf(this._anchorRow), clickedIndex = this.Rows.IndexOf(cell.Row);
                    rows.Replace(this.Rows.Skip(Math.Min(anchorIndex, clickedIndex)).Take(Math.Abs(anchorIndex - clickedIndex) + 1).ToList());
                    return;
                }
                this._anchorRow = cell.Row;
                if (mode == SelectionType.Multiple && toggle)
                    cell.Row.IsSelected = !cell.Row.IsSelected;
                else
                    rows.Replace(new List<Row> { cell.Row });
            }
            else
            {
                SelectedCellsCollection cells = this.SelectionSettings.SelectedCells;
                this.SelectionSettings.SelectedRows.Clear();
                if (toggle)
                {
                    if (cells.Contains(cell))
                        cells.Remove(cell);
                    else
                        cells.Add(cell);
                }
                else
                    cells.Replace(new List<Cell> { cell });
            }
        }

        #endregion

        #region Mouse and keyboard

        internal void OnCellMouseDown(Cell cell, MouseButtonEventArgs e)
        {
            if (cell == this._editingCell)
                return;
            if (this._editingCell != null)
            {
                bool sameAddRow = this._editingCell.Row is AddNewRow && this._editingCell.Row == cell.Row;
                if (!this.ExitEditModeCore(false, !sameAddRow))
                    return;
            }
            if (!this.IsKeyboardFocusWithin)
                this.Focus();
            this.ActiveCell = cell;
            if (!(cell.Row is AddNewRow))
                this.SelectByClick(cell);
            MouseEditingAction mouseEditing = this.EditingSettings.IsMouseActionEditingEnabled;
            if (e.ClickCount == 2)
            {
                EventHandler<CellClickedEventArgs> handler = this.CellDoubleClicked;
                if (handler != null)
                    handler(this, new CellClickedEventArgs(cell));
                if (mouseEditing == MouseEditingAction.DoubleMouseClick)
                    this.EnterEditMode(cell);
            }
            else
            {
                if (mouseEditing == MouseEditingAction.SingleClick || (cell.Row is AddNewRow && mouseEditing != MouseEditingAction.None))
                    this.EnterEditMode(cell);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (this._editingCell == null || e.Handled)
                return;
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                this.ExitEditMode(false);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                this.ExitEditMode(true);
                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || this._editingCell != null)
                return;
            switch (e.Key)
            {
                case Key.F2:
                    if (this.EditingSettings.IsF2EditingEnabled && this.EnterEditMode())
                        e.Handled = true;
                    break;
                case Key.Enter:
                    if (this.EditingSettings.IsEnterKeyEditingEnabled && this.EnterEditMode())
                        e.Handled = true;
                    break;
                case Key.Delete:
                    if (this.DeleteKeyAction != DeleteKeyAction.None)
                    {
                        this.DeleteSelectedRows();
                        e.Handled = true;
                    }
                    break;
                case Key.Up:
                case Key.Down:
                    this.MoveActiveRow(e.Key == Key.Up ? -1 : 1);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>Makes the same column's cell of the row above or below active and selects as a click would.</summary>
        private void MoveActiveRow(int step)
        {
            if (this.Rows.Count == 0)
                return;
            Row current = this._activeCell != null ? this._activeCell.Row : null;
            int index = current != null && this.Rows.Contains(current) ? this.Rows.IndexOf(current) + step : 0;
            if (index < 0 || index >= this.Rows.Count)
                return;
            Row row = this.Rows[index];
            Column column = this._activeCell != null ? this._activeCell.Column : null;
            Cell cell = row.Cells.FirstOrDefault(c => c.Column == column) ?? row.Cells.FirstOrDefault();
            if (cell == null)
                return;
            this.ActiveCell = cell;
            this.SelectByClick(cell);
            this.ScrollCellIntoView(cell);
        }

        /// <summary>Each selected row's deletion is offered to RowDeleting and RowsDeleting; the rows no handler keeps leave the items.</summary>
        private void DeleteSelectedRows()
        {
            List<Row> rows = this.SelectionSettings.SelectedRows.Where(r => !(r is AddNewRow)).ToList();
            IList list = this.ItemsSource as IList;
            foreach (Row row in rows)
            {
                CancellableRowEventArgs args = new CancellableRowEventArgs(row);
                EventHandler<CancellableRowEventArgs> deleting = this.RowDeleting;
                if (deleting != null)
                    deleting(this, args);
                EventHandler<CancellableRowEventArgs> rowsDeleting = this.RowsDeleting;
                if (rowsDeleting != null)
                    rowsDeleting(this, args);
                if (!args.Cancel && list != null && !list.IsFixedSize && !list.IsReadOnly)
                    list.Remove(row.Data);
            }
            if (!(this.ItemsSource is INotifyCollectionChanged))
                this.RebuildRows();
        }

        #endregion
    }
}
