/*
 * Builds the configuration dialog for a join converter. The base dialog's first tab becomes the
 * key tab, an output tab is inserted after it, and both panels bind to one
 * JoinConverterConfigViewModel, while the last tab is kept for the comment. Two input-data fields
 * pick the left and right inputs from the same list. When the dialog finishes, the edits are
 * applied to the model, and afterwards both input data flows of the script are updated.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
	public class JoinConverterConfigDialogFactory : ConverterConfigDialogFactory
	{
		public override CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
		{
			// The cast throws InvalidCastException for any other model type.
			var joinConverter = (JoinConverterModel)model;
			string description = ConverterConfigStrings.JoinConverterOperationLabel;

			var dialog = new CustomConfigDialog(model, CreateHeader(description, newItem), description, CreateDescription(description, newItem));
			var keyTabItem = (TabItem)dialog.Panel.GroupsTab.Items[0];
			keyTabItem.Header = ConverterConfigStrings.JoinConverterKeyTabTitle;
			var keyConfigPanel = new JoinConverterKeyConfigPanel();
			keyTabItem.Content = keyConfigPanel;

			var outputTabItem = new TabItem { Header = ConverterConfigStrings.JoinConverterOutputTabTitle };
			var outputConfigPanel = new JoinConverterOutputConfigPanel();
			outputTabItem.Content = outputConfigPanel;
			dialog.Panel.GroupsTab.Items.Insert(1, outputTabItem);

			var viewModel = new JoinConverterConfigViewModel(context, joinConverter);
			if (newItem)
			{
				// Defaults are filled only for a new item, and before binding, so the panels bind
				// to a view model that already holds them.
				viewModel.SetDefaultValues();
			}

			dialog.DataContext = viewModel;

			keyConfigPanel.SetDataContext(viewModel);
			outputConfigPanel.SetDataContext(viewModel);

			// Read after the insert, so the base dialog must start with at least two tabs for this
			// to still be the comment tab holding a PropertyConfigForm.
			var commentTabItem = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
			var generalConfigPanel = (PropertyConfigForm)commentTabItem.Content;
			var commentViewModel = new CommentConfigViewModel(model);
			generalConfigPanel.DataContext = commentViewModel;

			// Both fields share InputDataList but bind different selected-item properties, so the
			// left and right inputs are chosen independently.
			ConfigDialogUtil.AddField(dialog.Panel.CustomPanel, ConverterConfigStrings.JoinConverterLeftInputData, CreateInputDataComponent(viewModel, "InputDataList", "InputDataLeftSelectedItem"));
			ConfigDialogUtil.AddField(dialog.Panel.CustomPanel, ConverterConfigStrings.JoinConverterRightInputData, CreateInputDataComponent(viewModel, "InputDataList", "InputDataRightSelectedItem"));

			dialog.Finished += delegate
			{
				viewModel.Apply();
				joinConverter.Comment = commentViewModel.Comment;

				// The callback ignores the exception it receives and refreshes the converter's
				// inputs and outputs.
				ConverterUtil.ApplyConfigAsync(joinConverter, exception => joinConverter.RefreshIO());
			};

			dialog.PostFinished += (sender, args) => 
			{
				// Each side's flow is updated under its own name.
				UpdateInputDataFlow(script, joinConverter, joinConverter.LeftInput, "input_data_left");
				UpdateInputDataFlow(script, joinConverter, joinConverter.RightInput, "input_data_right");
			};

			return dialog;
		}
	}
}
