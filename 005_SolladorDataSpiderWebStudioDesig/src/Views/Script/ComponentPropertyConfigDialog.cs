/*
 * Extends the property config dialog with an optional, non-editable combo box for choosing input
 * data, and reports the entered name, comment and properties when the dialog finishes. The combo
 * is attempted once from the constructor and again on each ConstraintsReset, and a flag keeps it
 * from being added twice. Its selection is two-way bound to SelectedIndex on the inherited data
 * context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Infragistics.Controls.Editors;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
	public class ComponentPropertyConfigDialog : PropertyConfigDialog
	{
		/// <summary>
		/// Set once the combo has been added and never cleared, so later ConstraintsReset events
		/// cannot add a second one.
		/// </summary>
		private bool inputDataComponentAdded;

		public ComponentPropertyConfigDialog(ComponentPropertyConfigViewModel viewModel)
			: base(viewModel)
		{
			this.AddInputDataComponent();
			viewModel.ConstraintsReset += (s, a) =>
			{
				AddInputDataComponent();
			};
		}

		public new ComponentPropertyConfigViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<ComponentPropertyConfigViewModel>(this); }
		}

		private void AddInputDataComponent()
		{
			// If the field is hidden at construction and becomes visible after a ConstraintsReset,
			// the combo is added at that point.
			if (!ViewModel.VisibleInputDataField || inputDataComponentAdded)
				return;

			var xamCombo = new XamComboEditor
			{
				IsEditable = false,
				AllowMultipleSelection = false
			};
			xamCombo.ItemsSource = ViewModel.InputDataList;
			xamCombo.SetBinding(XamComboEditor.SelectedIndexProperty, new Binding("SelectedIndex")
				{
					Mode = BindingMode.TwoWay
				});

			base.AddCommonField(ScriptStrings.ComponentInputData, xamCombo);
			inputDataComponentAdded = true;
		}

		protected override FinishedEventArgs CreateFinishedEventArgs()
		{
			// The name is read from the panel's name field text, not from the view model.
			return new ComponentFinishedEventArgs(
				ContentPanel.NameField.Text,
				ViewModel.Comment,
				ViewModel.GetProperties());
		}
	}

	/// <summary>
	/// Finished event arguments that carry the component comment alongside the name and properties.
	/// </summary>
	public class ComponentFinishedEventArgs : FinishedEventArgs
	{
		private readonly string comment;

		public ComponentFinishedEventArgs(string name, string comment, Property[] props)
			: base(name, props)
		{
			this.comment = comment;
		}

		public string Comment
		{
			get { return this.comment; }
		}
	}
}
