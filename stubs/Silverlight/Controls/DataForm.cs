// Stands in for the Silverlight toolkit: System.Windows.Controls.DataForm, as the parts call it: shows
// one item (CurrentItem) in EditTemplate, or in fields generated from its properties, and lets the
// user add, delete and edit items of ItemsSource through its command buttons, with the events that let
// the owner watch and cancel each step.
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class DataForm : Control
    {
        private const DataFormCommandButtonsVisibility DefaultButtons =
            DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Delete | DataFormCommandButtonsVisibility.Edit
            | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(DataForm), new PropertyMetadata(null, (d, e) => ((DataForm)d).OnItemsSourceChanged()));

        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            "CurrentItem", typeof(object), typeof(DataForm),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataForm)d).OnCurrentItemChanged()));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(DataForm), new PropertyMetadata(false, (d, e) => ((DataForm)d).Refresh()));

        public static readonly DependencyProperty CommandButtonsVisibilityProperty = DependencyProperty.Register(
            "CommandButtonsVisibility", typeof(DataFormCommandButtonsVisibility), typeof(DataForm),
            new PropertyMetadata(DefaultButtons, (d, e) => ((DataForm)d).ShowButtons()));

        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register(
            "EditTemplate", typeof(DataTemplate), typeof(DataForm), new PropertyMetadata(null, (d, e) => ((DataForm)d).Refresh()));

        private ContentPresenter presenter;
        private Button addButton, deleteButton, editButton, commitButton, cancelButton;
        private bool settingCurrentItem;
        private object itemBeforeAdd;

        static DataForm()
        {
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var commands = new FrameworkElementFactory(typeof(StackPanel), "CommandBar");
            commands.SetValue(DockPanel.DockProperty, Dock.Top);
            commands.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            commands.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            root.AppendChild(commands);
            var commit = new FrameworkElementFactory(typeof(StackPanel), "CommitBar");
            commit.SetValue(DockPanel.DockProperty, Dock.Bottom);
            commit.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            commit.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            root.AppendChild(commit);
            var scroll = new FrameworkElementFactory(typeof(ScrollViewer));
            scroll.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scroll.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter), "Content"));
            root.AppendChild(scroll);
            TemplateProperty.OverrideMetadata(typeof(DataForm), new FrameworkPropertyMetadata(new ControlTemplate(typeof(DataForm)) { VisualTree = root }));
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public DataFormCommandButtonsVisibility CommandButtonsVisibility
        {
            get { return (DataFormCommandButtonsVisibility)GetValue(CommandButtonsVisibilityProperty); }
            set { SetValue(CommandButtonsVisibilityProperty, value); }
        }

        public DataTemplate EditTemplate
        {
            get { return (DataTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }

        public DataFormMode Mode { get; private set; }

        /// <summary>Whether the shown item has no validation errors, neither in the form's bindings nor reported by the item.</summary>
        public bool IsItemValid
        {
            get
            {
                if (presenter != null && Descendants(presenter).Any(Validation.GetHasError))
                    return false;
                var notifying = CurrentItem as INotifyDataErrorInfo;
                if (notifying != null && notifying.HasErrors)
                    return false;
                var informing = CurrentItem as IDataErrorInfo;
                return informing == null || string.IsNullOrEmpty(informing.Error);
            }
        }

        public event EventHandler<DataFormAddingNewItemEventArgs> AddingNewItem;

        public event EventHandler<CancelEventArgs> BeginningEdit;

        public event EventHandler<DataFormEditEndingEventArgs> EditEnding;

        public event EventHandler<DataFormEditEndedEventArgs> EditEnded;

        public event EventHandler<CancelEventArgs> DeletingItem;

        public event EventHandler CurrentItemChanged;

        public event EventHandler<DataFormContentLoadEventArgs> ContentLoaded;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            presenter = GetTemplateChild("Content") as ContentPresenter;
            var commands = GetTemplateChild("CommandBar") as Panel;
            var commit = GetTemplateChild("CommitBar") as Panel;
            addButton = NewButton(commands, "Add", () => AddNewItem());
            deleteButton = NewButton(commands, "Delete", DeleteItem);
            editButton = NewButton(commands, "Edit", () => BeginEdit());
            commitButton = NewButton(commit, "OK", () => CommitEdit());
            cancelButton = NewButton(commit, "Cancel", () => CancelEdit());
            Refresh();
        }

        /// <summary>Ends the edit keeping its changes; false where a handler or a validation error stops it.</summary>
        public bool CommitEdit()
        {
            if (Mode == DataFormMode.ReadOnly)
                return true;
            if (presenter != null)
            {
                foreach (DependencyObject element in Descendants(presenter))
                {
                    BindingExpression binding = BindingOperations.GetBindingExpression(element, TextBox.TextProperty);
                    if (binding != null)
                        binding.UpdateSource();
                }
            }
            var ending = new DataFormEditEndingEventArgs(DataFormEditAction.Commit);
            Raise(EditEnding, ending);
            if (ending.Cancel || !IsItemValid)
                return false;

            IEditableCollectionView view = EditableView;
            if (Mode == DataFormMode.AddNew)
                view.CommitNew();
            else if (view != null && view.IsEditingItem)
                view.CommitEdit();
            else if (CurrentItem is IEditableObject)
                ((IEditableObject)CurrentItem).EndEdit();
            EndEdit();
            return true;
        }

        /// <summary>Ends the edit dropping its changes (a new item is taken out again); false where a handler stops it.</summary>
        public bool CancelEdit()
        {
            if (Mode == DataFormMode.ReadOnly)
                return true;
            var ending = new DataFormEditEndingEventArgs(DataFormEditAction.Cancel);
            Raise(EditEnding, ending);
            if (ending.Cancel)
                return false;

            IEditableCollectionView view = EditableView;
            if (Mode == DataFormMode.AddNew)
            {
                view.CancelNew();
                SetCurrentItem(itemBeforeAdd);
            }
            else if (view != null && view.IsEditingItem)
                view.CancelEdit();
            else if (CurrentItem is IEditableObject)
                ((IEditableObject)CurrentItem).CancelEdit();
            EndEdit();
            return true;
        }

        /// <summary>The element of the given name in the form's content, or null.</summary>
        public object FindNameInContent(string name)
        {
            return presenter != null
                ? Descendants(presenter).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name)
                : null;
        }

        private IEditableCollectionView EditableView
        {
            get
            {
                IEnumerable source = ItemsSource;
                return source != null ? CollectionViewSource.GetDefaultView(source) as IEditableCollectionView : null;
            }
        }

        private bool BeginEdit()
        {
            object item = CurrentItem;
            if (IsReadOnly || item == null || Mode != DataFormMode.ReadOnly)
                return false;
            var beginning = new CancelEventArgs();
            Raise(BeginningEdit, beginning);
            if (beginning.Cancel)
                return false;
            IEditableCollectionView view = EditableView;
            if (view != null && ItemsSource.Cast<object>().Contains(item))
                view.EditItem(item);
            else if (item is IEditableObject)
                ((IEditableObject)item).BeginEdit();
            Mode = DataFormMode.Edit;
            Refresh();
            return true;
        }

        private bool AddNewItem()
        {
            IEditableCollectionView view = EditableView;
            if (IsReadOnly || view == null || !view.CanAddNew)
                return false;
            if (Mode != DataFormMode.ReadOnly && !CommitEdit())
                return false;
            var adding = new DataFormAddingNewItemEventArgs();
            Raise(AddingNewItem, adding);
            if (adding.Cancel)
                return false;
            itemBeforeAdd = CurrentItem;
            object item = view.AddNew();
            Mode = DataFormMode.AddNew;
            SetCurrentItem(item);
            return true;
        }

        private void DeleteItem()
        {
            object item = CurrentItem;
            IEditableCollectionView view = EditableView;
            if (IsReadOnly || item == null || view == null || !view.CanRemove || Mode != DataFormMode.ReadOnly)
                return;
            var deleting = new CancelEventArgs();
            Raise(DeletingItem, deleting);
            if (deleting.Cancel)
                return;
            view.Remove(item);
            SetCurrentItem(ItemsSource.Cast<object>().FirstOrDefault());
        }

        private void EndEdit()
        {
            Mode = DataFormMode.ReadOnly;
            Refresh();
            // These arguments say nothing of whether the edit was committed or cancelled. The
            // toolkit's DataFormEditEndedEventArgs carry that action in EditAction.
            Raise(EditEnded, new DataFormEditEndedEventArgs());
        }

        private void SetCurrentItem(object item)
        {
            settingCurrentItem = true;
            SetCurrentValue(CurrentItemProperty, item);
            settingCurrentItem = false;
            OnCurrentItemChanged();
        }

        private void OnItemsSourceChanged()
        {
            IEnumerable source = ItemsSource;
            if (source != null && (CurrentItem == null || !source.Cast<object>().Contains(CurrentItem)))
                SetCurrentItem(source.Cast<object>().FirstOrDefault());
            else
                ShowButtons();
        }

        private void OnCurrentItemChanged()
        {
            if (settingCurrentItem)
                return;
            // Another item leaves an edit of the previous one unfinished: that edit is dropped.
            if (Mode == DataFormMode.Edit)
                CancelEdit();
            Refresh();
            EventHandler handler = CurrentItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
                handler(this, args);
        }

        private Button NewButton(Panel panel, string text, Action action)
        {
            if (panel == null)
                return null;
            var button = new Button { Content = text, Margin = new Thickness(2), Padding = new Thickness(6, 1, 6, 1) };
            button.Click += (s, e) => action();
            panel.Children.Add(button);
            return button;
        }

        private void ShowButtons()
        {
            DataFormCommandButtonsVisibility shown = CommandButtonsVisibility;
            bool reading = Mode == DataFormMode.ReadOnly;
            bool editable = !IsReadOnly;
            Show(addButton, editable && reading && (shown & DataFormCommandButtonsVisibility.Add) != 0 && EditableView != null);
            Show(deleteButton, editable && reading && (shown & DataFormCommandButtonsVisibility.Delete) != 0 && EditableView != null && CurrentItem != null);
            Show(editButton, editable && reading && (shown & DataFormCommandButtonsVisibility.Edit) != 0 && CurrentItem != null);
            Show(commitButton, !reading && (shown & DataFormCommandButtonsVisibility.Commit) != 0);
            Show(cancelButton, !reading && (shown & DataFormCommandButtonsVisibility.Cancel) != 0);
        }

        private static void Show(UIElement button, bool shown)
        {
            if (button != null)
                button.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Shows the current item for the current mode and tells the owner that the content is loaded.</summary>
        private void Refresh()
        {
            ShowButtons();
            if (presenter == null)
                return;
            object item = CurrentItem;
            bool reading = Mode == DataFormMode.ReadOnly || IsReadOnly;
            DataTemplate template = EditTemplate;
            presenter.Content = null;
            presenter.ContentTemplate = null;
            if (item != null)
            {
                if (template != null)
                {
                    presenter.ContentTemplate = template;
                    presenter.Content = item;
                    presenter.IsEnabled = !reading;
                }
                else
                {
                    presenter.Content = GenerateFields(item, reading);
                    presenter.IsEnabled = true;
                }
            }
            presenter.ApplyTemplate();
            // These arguments carry neither the loaded content nor the mode. The toolkit's
            // DataFormContentLoadEventArgs give both.
            EventHandler<DataFormContentLoadEventArgs> handler = ContentLoaded;
            if (handler != null)
                handler(this, new DataFormContentLoadEventArgs());
        }

        /// <summary>A label and a field for each public readable property of the item (unless its Display attribute says not to).</summary>
        private static FrameworkElement GenerateFields(object item, bool reading)
        {
            var grid = new Grid { DataContext = item };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                var display = property.GetCustomAttribute<DisplayAttribute>();
                if (display != null && display.GetAutoGenerateField() == false)
                    continue;
                bool fixedValue = reading || !property.CanWrite || property.SetMethod == null || !property.SetMethod.IsPublic;
                var binding = new Binding(property.Name) { Mode = fixedValue ? BindingMode.OneWay : BindingMode.TwoWay, ValidatesOnExceptions = true, NotifyOnValidationError = true };
                FrameworkElement field;
                // Only bool properties get a control of their own here, and every other type gets
                // a text box. The toolkit's DataForm also generates a date picker for DateTime
                // properties.
                if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?))
                {
                    var box = new CheckBox { IsEnabled = !fixedValue, VerticalAlignment = VerticalAlignment.Center };
                    box.SetBinding(ToggleButton.IsCheckedProperty, binding);
                    field = box;
                }
                else
                {
                    var box = new TextBox { IsReadOnly = fixedValue };
                    box.SetBinding(TextBox.TextProperty, binding);
                    field = box;
                }
                int row = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var label = new TextBlock
                {
                    Text = (display != null ? display.GetName() : null) ?? property.Name,
                    Margin = new Thickness(2, 2, 8, 2),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                Grid.SetRow(label, row);
                field.Margin = new Thickness(2);
                Grid.SetRow(field, row);
                Grid.SetColumn(field, 1);
                grid.Children.Add(label);
                grid.Children.Add(field);
            }
            return grid;
        }

        private static System.Collections.Generic.IEnumerable<DependencyObject> Descendants(DependencyObject root)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                yield return child;
                foreach (DependencyObject descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }
}
