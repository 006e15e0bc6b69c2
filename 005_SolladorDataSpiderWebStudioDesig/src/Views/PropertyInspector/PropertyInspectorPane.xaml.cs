/*
 * Shows the properties of the model selected in the designer as collapsible groups, each holding a
 * two-column grid of name and value. Setting DesignerContext subscribes to selection changes, and
 * each selection calls Refresh. Refresh clears the pane and asks the model's factory adapter for a
 * property-config view model through a callback, and a version counter drops any callback that
 * belongs to an older selection. Assigning ConfigElementGroups builds one expander and grid per
 * group key; a repeated key swaps the grid's rows instead of adding an expander. Each field's
 * ConstraintChanged event then inserts or removes its row as its "visible" constraint changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Designer.PropertyInspector;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector
{
    public partial class PropertyInspectorPane : UserControl
    {
        /// <summary>
        /// Put in front of a group key to form the expander's Name.
        /// </summary>
        public const string ExpanderPrefix = "PropertyInspectorExpander_";

        private DesignerContext context;

        /// <summary>
        /// Raised on every Refresh; an asynchronous callback whose captured copy differs from it
        /// belongs to an earlier selection and is ignored.
        /// </summary>
        private int refreshVersion;

        /// <summary>
        /// The change callback does nothing; the value is only read when rows are built.
        /// </summary>
        public static readonly DependencyProperty EditorContextProperty = 
            DependencyProperty.Register("EditorContext", typeof(EditorContext), typeof(PropertyInspectorPane), new PropertyMetadata((d, e) => {}));

        public EditorContext EditorContext
        {
            get => ((EditorContext)(GetValue(EditorContextProperty)));
            set => SetValue(EditorContextProperty, value);
        }

        /// <summary>
        /// Each new value is passed to ConfigElementGroupsPropertyChanged; the previous value is
        /// not looked at.
        /// </summary>
        public static readonly DependencyProperty ConfigElementGroupsProperty = 
            DependencyProperty.Register("ConfigElementGroups", typeof(IEnumerable), typeof(PropertyInspectorPane), new PropertyMetadata((d, e) => ((PropertyInspectorPane)d).ConfigElementGroupsPropertyChanged((IEnumerable)e.NewValue)));

        public IEnumerable ConfigElementGroups
        {
            get => ((IEnumerable)(GetValue(ConfigElementGroupsProperty)));
            set => SetValue(ConfigElementGroupsProperty, value);
        }

        /// <summary>
        /// Maps a group key to its expander, so groups that share a key reuse one expander; emptied
        /// by Clear.
        /// </summary>
        private readonly Dictionary<string, Expander> groupExpanders = new Dictionary<string, Expander>();

        public PropertyInspectorPane()
        {
            InitializeComponent();
        }

        public ServiceContainer Services
        {
            get; set;
        }

        /// <summary>
        /// Read from the DataContext on every access rather than stored.
        /// </summary>
        public PropertyInspectorViewModel ViewModel => ControlUtil.CastDataContext<PropertyInspectorViewModel>(this);

        public DesignerContext DesignerContext
        {
            get => context;
            set
            {
                context = value;
                // Every assignment subscribes a new Selected handler, so the pane refreshes with
                // each newly selected model.
                var selectionService = context.GetService<ISelectionService>();
                selectionService.Selected += (sender, args) => Refresh(args.NewValue);
            }
        }

        /// <summary>
        /// The first group collection assigned after a Clear; change events from any other
        /// collection are ignored through IsCurrentGroups.
        /// </summary>
        private IEnumerable CurrentGroups
        {
            get; set;
        }

        public void Refresh(DataModel model)
        {
            Clear();
            // The version is taken before the null check, so a selection cleared to nothing still
            // cancels pending callbacks. Example: select A (version 1), then B (version 2) before
            // A's factory answers; A's callback sees 1 != 2 and returns.
            var version = ++refreshVersion;

            if (model == null) return;

            // A model without this adapter leaves the pane empty after the Clear above.
            if (model.HasAdapter<IPropertyConfigViewModelFactory>())
            {
                var factory = model.GetAdapter<IPropertyConfigViewModelFactory>();
                factory?.CreatePropertyConfigViewModel((viewModel, exception) =>
                {
                    if (version != refreshVersion) return;
                    if (exception == null)
                    {
                        ViewModel.PropertyConfigViewModel = viewModel;
                    }
                    else
                    {
                        // On failure the error dialog is shown over the main content panel, and
                        // PropertyConfigViewModel stays null from the Clear.
                        new ErrorDialog(PropertyInspectorStrings.LoadModuleErrorTitle, PropertyInspectorStrings.LoadModuleErrorMessage, exception).ShowError(WebStudio.Views.Studio.MainContentPanel);
                    }
                });
            }
        }

        private void ConfigElementGroupsPropertyChanged(IEnumerable groups)
        {
            // Only the first collection after a Clear becomes current; later assignments still add
            // their groups but do not replace it.
            if (CurrentGroups == null) CurrentGroups = groups;

            if (groups != null)
            {
                foreach (ConfigElementGroup group in groups)
                {
                    AddConfigElementGroup(group);
                }
            }

            // Only an ObservableCollection reports later additions, and only Add is handled:
            // removals, replacements and resets leave the pane as it is.
            if (groups is ObservableCollection<ConfigElementGroup> d)
            {
                d.CollectionChanged += (s, e) =>
                {
                    if (!IsCurrentGroups((IEnumerable)s)) return;

                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            foreach (ConfigElementGroup newItem in e.NewItems)
                            {
                                AddConfigElementGroup(newItem);
                            }
                            break;
                    }
                };
            }
        }

        /// <summary>
        /// Row bound to the grid: the Name column reads Name, and the value column's template
        /// receives Field.
        /// </summary>
        public class PropertyFieldModel
        {
            private readonly string name;
            private readonly PropertyFieldValue value;
            private readonly EditorContext editorContext;
            private readonly IPropertyConfigViewModel propertyConfigViewModel;

            public string Name => name;

            public ConfigElementField Field => value.Field;

            public EditorContext EditorContext => editorContext;

            public IPropertyConfigViewModel PropertyConfigViewModel => propertyConfigViewModel;

            public string Value
            {
                get
                {
                    // A field whose property is not a SimpleProperty shows an empty string.
                    if (value.Field.Property is SimpleProperty property)
                    {
                        var strVal = property.Value;
                        var fconst = value.Field.FieldConstraint;

                        // With an "items" constraint, the stored value is shown as its display
                        // string. Example: items {Value "1", DisplayString "Yes"} and value "1"
                        // give "Yes"; value "2" matches nothing and shows "2".
                        if (fconst.ContainsConstraintValue("items"))
                        {
                            var items = (Item[])fconst["items"];

                            foreach (var item in items)
                            {
                                if (strVal.Equals(item.Value)) return item.DisplayString;
                            }
                        }
                        return strVal;
                    }
                    return "";
                }
            }

            public PropertyFieldModel(ConfigElementField field, EditorContext editorContext, IPropertyConfigViewModel propertyConfigViewModel)
            {
                // The "label" constraint must be a string; it becomes the row's Name.
                name = (string)field.FieldConstraint["label"];
                value = new PropertyFieldValue(field);
                this.editorContext = editorContext;
                this.propertyConfigViewModel = propertyConfigViewModel;
            }
        }

        public class PropertyFieldValue
        {
            private ConfigElementField field;
            public ConfigElementField Field => this.field;

            public PropertyFieldValue(ConfigElementField field)
            {
                this.field = field;
            }
        }

        /// <summary>
        /// Only fields whose editor factory returns a cell editor get a row; the editor object
        /// itself only serves as that test. Hidden fields still get a ConstraintChanged handler so
        /// they can be inserted later.
        /// </summary>
        private void AddConfigElementGroup(ConfigElementGroup group)
        {
            var list = new ObservableCollection<PropertyFieldModel>();
            var configElementFields = group.ConfigElementFields;
            foreach (var field in configElementFields)
            {
                // The factory is chosen by the field constraint's JavaClassName.
                var editor = FieldConstraintEditorFactoryManager.Instance.GetFactory(field.FieldConstraint.JavaClassName).CreateCellEditor(field, EditorContext);
                if (editor != null)
                {
                    // Takes the view model's PropertyConfigViewModel as it is right now; the row
                    // keeps that reference.
                    var fieldModel = new PropertyFieldModel(field, EditorContext, ViewModel.PropertyConfigViewModel);
                    if ((bool)field.FieldConstraint["visible"])
                    {
                        list.Add(fieldModel);
                    }

                    field.ConstraintChanged += (s, e) => OnConstraintChanged(list, configElementFields, fieldModel, e);
                }
            }
            // A group with no visible rows gets no expander.
            if (!list.Any()) return;

            Expander groupExpander = null;
            // An existing key keeps its expander and header and only swaps the grid's rows.
            if (groupExpanders.ContainsKey(group.Key))
            {
                groupExpander = groupExpanders[group.Key];
                ((XamGrid)groupExpander.Content).ItemsSource = list;
                return;
            }

            groupExpanders.Add(group.Key, groupExpander = CreateGroupExpander(group));
            var grid = CreateGrid();
            groupExpander.Content = grid;
            grid.ItemsSource = list;

            // Expanders appear in the order their groups are first added.
            LayoutRoot.Children.Add(groupExpander);
        }

        /// <summary>
        /// Reference equality, not content equality.
        /// </summary>
        private bool IsCurrentGroups(IEnumerable groups) => CurrentGroups == groups;

        private static Expander CreateGroupExpander(ConfigElementGroup group)
        {
            Expander expander = new Expander();
            expander.Name = ExpanderPrefix + group.Key;
            expander.Header = group.Label;
            expander.Margin = new Thickness(0, 2, 0, 2);
            expander.IsExpanded = true;
            return expander;
        }

        /// <summary>
        /// Two star columns in a 2:3 ratio; sorting is off, so rows stay in list order, which
        /// OnConstraintChanged relies on.
        /// </summary>
        private XamGrid CreateGrid()
        {
            XamGrid grid = new XamGrid
            {
                AutoGenerateColumns = false,
                ColumnWidth = Infragistics.Controls.Grids.ColumnWidth.Star,
                HeaderVisibility = Visibility.Visible,
            };
            grid.SortingSettings.AllowSorting = false;
            // Losing focus calls Apply(null) on the PropertyConfigViewModel current at that
            // moment.
            grid.LostFocus += (s, e) => ViewModel.PropertyConfigViewModel.Apply(null);
            var itemTemplate = (DataTemplate)LayoutRoot.Resources["ItemTemplate"];
            var valueCellStyle = (Style)LayoutRoot.Resources["ValueCellStyle"];

            grid.Columns.Add(new TextColumn
            {
                HeaderText = PropertyInspectorStrings.PropertyInspectorPaneColumnNameHeaderTextLabel,
                Key = "Name",
                Width = new ColumnWidth(2.0, true)
            });

            // Binds to the whole ConfigElementField and draws it through ItemTemplate.
            grid.Columns.Add(new TemplateColumn
            {
                HeaderText = PropertyInspectorStrings.PropertyInspectorPaneColumnValueHeaderTextLabel,
                Key = "Field",
                Width = new ColumnWidth(3.0, true),
                ItemTemplate = itemTemplate,
                CellStyle = valueCellStyle,
                HorizontalContentAlignment = HorizontalAlignment.Stretch
            });

            return grid;
        }

        /// <summary>
        /// Keeps rows in the same order as configElementFields by walking both together: i advances
        /// only when the list row matches the field. Example: fields [A,B,C], list [A,C], B shown:
        /// A matches list[0] so i=1, then B is found and inserted at 1, giving [A,B,C]. With list
        /// [A] and C shown: i becomes 1 at A, then at B the list is exhausted, so C is appended.
        /// </summary>
        public void OnConstraintChanged(ObservableCollection<PropertyFieldModel> list, ConfigElementField[] configElementFields, PropertyFieldModel fieldModel, ConstraintChangeEventArgs e)
        {
            var visible = (bool)e.FieldConstraint["visible"];

            // Rows are matched by field key.
            var item = ArrayUtil.Find(list, m => m.Field.Key == fieldModel.Field.Key);
            
            if (visible && item == null)
            {
                int i = 0;
                foreach (var field in configElementFields)
                {
                    if (fieldModel.Field.Key == field.Key)
                    {
                        list.Insert(i, fieldModel);
                        break;
                    }

                    if (list.Count <= i)
                    {
                        list.Add(fieldModel);
                        break;
                    }

                    if (list[i].Field.Key == field.Key) i++;
                }
            }

            if (!visible && item != null)
            {
                list.Remove(item);
            }
        }

        /// <summary>
        /// Resets CurrentGroups to null so that the next assigned collection becomes current again.
        /// </summary>
        public void Clear()
        {
            LayoutRoot.Children.Clear();
            groupExpanders.Clear();
            CurrentGroups = null;
            ViewModel.PropertyConfigViewModel = null;
        }
    }
}
