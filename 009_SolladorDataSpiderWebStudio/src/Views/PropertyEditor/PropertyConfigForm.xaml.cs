/*
 * Builds a two-column grid form from an array of config fields. Assigning the array, directly or
 * through the dependency property, clears the grid and looks up an editor factory by each field
 * constraint's class name; fields with no registered factory are skipped. Each created editor is
 * seeded with its constraint and laid out by AddField, which puts labels in column 0 and widens
 * that column to the widest label plus its indent. Editors are also stored by field key, so later
 * constraint-change events can reach the matching editor. EditorContext only affects editors
 * created after it is set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class PropertyConfigForm : UserControl
	{
		/// <summary>
		/// Sizes in pixels; an editor's indent depth times IndentWidth gives its offset, e.g. depth
		/// 2 gives 30.
		/// </summary>
		private static readonly int HorizontalMargin = 10;
		private static readonly int VerticalMargin = 5;
		private static readonly int IndentWidth = 15;

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so the keys of the fields in one assignment
		/// must be distinct.
		/// </summary>
		private readonly Dictionary<string, FieldConstraintEditor> editors = new Dictionary<string, FieldConstraintEditor>();
		/// <summary>
		/// Next free grid row; AddField advances it by one row, or by two for a label placed on
		/// top.
		/// </summary>
		private int rowCount;
		private ConfigElementField[] configElementFields;

		public PropertyConfigForm()
		{
			InitializeComponent();
		}

		public EditorContext EditorContext { get; set; }

		public ConfigElementField[] ConfigElementFields
		{
			get { return configElementFields; }
			set
			{
				configElementFields = value;
				// Clearing first keeps rows, labels and editors from an earlier assignment out of
				// the new layout.
				Clear();
				foreach (ConfigElementField element in configElementFields)
				{
					if (FieldConstraintEditorFactoryManager.Instance.HasType(element.FieldConstraint.JavaClassName))
					{
						// The editor is looked up when the event fires, through the constraint's
						// key, so that key must match the element key the editor is stored under
						// below.
						element.ConstraintChanged += (s, e) => editors[e.FieldConstraint.Key].SetConstraint(e.FieldConstraint);

						var factory = FieldConstraintEditorFactoryManager.Instance.GetFactory(element.FieldConstraint.JavaClassName);
						// The overload that takes a context is used only when EditorContext is not
						// null.
						var editor = EditorContext == null ? factory.CreateEditor(element) : factory.CreateEditor(element, EditorContext);
						editor.SetConstraint(element.FieldConstraint);
						AddField(element.FieldConstraint, editor);
						editors.Add(element.Key, editor);
					}
				}
			}
		}

		/// <summary>
		/// Empties the form and collapses the label column to zero width so that AddField
		/// recomputes it from the new labels. Indexing ColumnDefinitions[0] requires the grid to
		/// declare at least one column.
		/// </summary>
		public void Clear()
		{
			editors.Clear();
			LayoutRoot.Children.Clear();
			LayoutRoot.RowDefinitions.Clear();
			LayoutRoot.ColumnDefinitions[0].Width = new GridLength(0);
			rowCount = 0;
		}

		/// <summary>
		/// Adds one row, adds a label unless the editor asks for none, then places the editor
		/// according to its LabelPosition. The label column only ever grows.
		/// </summary>
		public void AddField(FieldConstraint fieldConstraint, FieldConstraintEditor editor)
		{
			LayoutRoot.RowDefinitions.Add(new RowDefinition());

			// label
			if (editor.LabelPosition != LabelPosition.None)
			{
				// The casts require the constraint's "label" entry to hold a string and its
				// "visible" entry to hold a bool.
				var label = new TextBlock { Text = (string)fieldConstraint["label"], VerticalAlignment = VerticalAlignment.Center };
				// Measuring with unbounded space gives the label's natural width in DesiredSize
				// before the label is in the tree; the width check below uses it.
				label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				label.Visibility = (bool)fieldConstraint["visible"] ? Visibility.Visible : Visibility.Collapsed;
				label.Margin = new Thickness(editor.IndentDepth * IndentWidth, 0, 0, 0);
				editor.Label = label;
				Grid.SetRow(label, rowCount);
				Grid.SetColumn(label, 0);

				// adjust preferred column width.
				if (LayoutRoot.ColumnDefinitions[0].Width.Value < label.DesiredSize.Width + label.Margin.Left) 
				{
					// E.g. a label 60 wide at depth 2 needs 60 + 30 = 90, so the column grows to
					// 90 unless it is already wider.
					LayoutRoot.ColumnDefinitions[0].Width = new GridLength(label.DesiredSize.Width + label.Margin.Left);
				}
				LayoutRoot.Children.Add(label);
			}

			int margin = 0;
			switch (editor.LabelPosition)
			{
				// Without a label, the editor spans both columns and takes the indent as its own
				// left margin.
				case LabelPosition.None:
					Grid.SetRow(editor.Control, rowCount);
					Grid.SetColumn(editor.Control, 0);
					Grid.SetColumnSpan(editor.Control, 2);
					margin = editor.IndentDepth * IndentWidth;
					break;
				// The editor sits beside its label in column 1; the indent is already applied to
				// the label.
				case LabelPosition.Left:
					Grid.SetRow(editor.Control, rowCount);
					Grid.SetColumn(editor.Control, 1);
					margin = HorizontalMargin;
					break;
				// Adds a second row so the editor sits under its label; e.g. depth 1 gives a left
				// margin of 10 + 15 = 25.
				case LabelPosition.Top:
					LayoutRoot.RowDefinitions.Add(new RowDefinition());
					++rowCount;
					Grid.SetRow(editor.Control, rowCount);
					Grid.SetColumn(editor.Control, 0);
					Grid.SetColumnSpan(editor.Control, 2);
					margin = (HorizontalMargin + (editor.IndentDepth * IndentWidth));
					break;
			}

			LayoutRoot.Children.Add(editor.Control);
			editor.Control.Margin = new Thickness(margin, VerticalMargin, HorizontalMargin, VerticalMargin);
			// Moves past the editor's row so the next field starts on a fresh row.
			++rowCount;
		}

		/// <summary>
		/// The change callback routes new values into the ConfigElementFields setter, so setting
		/// the property through a binding rebuilds the form.
		/// </summary>
		public static DependencyProperty ConfigElementFieldsProperty = DependencyProperty.Register("ConfigElementFields", typeof(ConfigElementField[]), typeof(PropertyConfigForm), new PropertyMetadata((d, e) => ((PropertyConfigForm)d).ConfigElementFields = (ConfigElementField[])e.NewValue));
	}
}
