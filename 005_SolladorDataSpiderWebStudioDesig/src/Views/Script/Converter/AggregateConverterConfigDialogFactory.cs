/*
 * Builds the configuration dialog for an aggregate converter model. It turns the base dialog's
 * tabs into key, process and output tabs ahead of the trailing comment tab, binds all three panels
 * to one shared AggregateConverterConfigViewModel, and adds an input-data selector. Edits stay in
 * that view model and in a separate comment view model until the dialog finishes. Only then are
 * they written to the model and applied, and after that the script's input data flow is updated.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
	public class AggregateConverterConfigDialogFactory : ConverterConfigDialogFactory
	{
		public override CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
		{
			// The cast throws InvalidCastException if this factory is given any other model type.
			var aggregateConverter = (AggregateConverterModel)model;
			string description = ConverterConfigStrings.AggregateConverterOperationLabel;

			var dialog = new CustomConfigDialog(model, CreateHeader(description, newItem), description, CreateDescription(description, newItem));
			// The base dialog must already hold at least two tabs. The first must be a TabItem,
			// which is reused for keys, and the last a TabItem holding a PropertyConfigForm; with
			// only one tab, the later lookup of the last tab would land on the output tab instead.
			var keyTabItem = (TabItem)dialog.Panel.GroupsTab.Items[0];
			keyTabItem.Header = ConverterConfigStrings.AggregateConverterKeyTabTitle;
			var keyConfigPanel = new AggregateConverterKeyConfigPanel();
			keyTabItem.Content = keyConfigPanel;

			var processTabItem = new TabItem { Header = ConverterConfigStrings.AggregateConverterProcessTabTitle };
			var processConfigPanel = new AggregateConverterProcessConfigPanel();
			processTabItem.Content = processConfigPanel;
			// Inserting at 1 and then at 2 gives the order key, process, output, with the dialog's
			// remaining tabs pushed behind them.
			dialog.Panel.GroupsTab.Items.Insert(1, processTabItem);

			var outputTabItem = new TabItem { Header = ConverterConfigStrings.AggregateConverterOutputTabTitle };
			var outputConfigPanel = new AggregateConverterOutputConfigPanel();
			outputTabItem.Content = outputConfigPanel;
			dialog.Panel.GroupsTab.Items.Insert(2, outputTabItem);

			var viewModel = new AggregateConverterConfigViewModel(context, aggregateConverter);
			dialog.DataContext = viewModel;

			// All three panels share the one view model, so a single Apply on it commits the edits
			// of every tab at once.
			keyConfigPanel.SetDataContext(viewModel);
			processConfigPanel.SetDataContext(viewModel);
			outputConfigPanel.SetDataContext(viewModel);

			var commentTabItem = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
			var generalConfigPanel = (PropertyConfigForm)commentTabItem.Content;
			var commentViewModel = new CommentConfigViewModel(model);
			generalConfigPanel.DataContext = commentViewModel;

			ConfigDialogUtil.AddField(dialog.Panel.CustomPanel, ScriptStrings.ComponentInputData, CreateInputDataComponent(viewModel, "InputDataList", "InputDataSelectedItem"));

			dialog.Finished += delegate
			{
				// Tab edits reach the model only here; the comment is copied separately because it
				// lives in its own view model.
				viewModel.Apply();
				aggregateConverter.Comment = commentViewModel.Comment;

				// The callback ignores the exception it receives and refreshes the converter's
				// inputs and outputs whenever it is invoked.
				ConverterUtil.ApplyConfigAsync(aggregateConverter, exception => aggregateConverter.RefreshIO());
			};

			dialog.PostFinished += (sender, args) =>
			{
				UpdateInputDataFlow(script, aggregateConverter, aggregateConverter.Input, "main_data");
			};

			return dialog;
		}
	}
}
