/*
 * Builds the sort converter settings dialog by turning the dialog's first tab into the key tab and
 * inserting an output tab second, so the property tab stays last. The dialog and both panels share
 * one SortConverterConfigViewModel, while the last tab's PropertyConfigForm gets a separate
 * comment view model. On Finished the view model is applied, the comment copied and the
 * configuration applied asynchronously; PostFinished then updates the input data flow.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// Sort Converter 설정창을 생성하는 클래스입니다.
    /// </summary>
    public class SortConverterConfigDialogFactory : ConverterConfigDialogFactory
    {
        /// <summary>
        /// 설정창을 생성합니다.
        /// </summary>
        /// <param name="context">디자이너 컨텍스트</param>
        /// <param name="script">스크립트</param>
        /// <param name="model">컴포넌트 정의. Sort Converter 정의여야 합니다.</param>
        /// <param name="newItem">새로 배치되는 컴포넌트 여부</param>
        /// <returns>설정창 컨트롤</returns>
        public override CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
        {
            // A model that is not a SortConverterModel throws InvalidCastException here.
            var converter = (SortConverterModel)model;
            string headerTitle = ConverterConfigStrings.SortConverterOperationLabel;
            var dialog = new CustomConfigDialog(model, CreateHeader(headerTitle, newItem), headerTitle, CreateDescription(headerTitle, newItem));

            // Header 추가
            var refPanel = (TabItem)dialog.Panel.GroupsTab.Items[0];
            // Tab 0 comes with CustomConfigDialog; its header and content are replaced rather than
            // adding a new tab.
            refPanel.Header = ConverterConfigStrings.SortConverterKeyTabTitle;
            var mergeJoinKeyPanel = new SortConverterKeyConfigPanel();
            refPanel.Content = mergeJoinKeyPanel;

            var outputPanelTab = new TabItem { Header = ConverterConfigStrings.SortConverterOutputTabTitle };
            var mergeJoinOutputPanel = new SortConverterOutputConfigPanel();
            outputPanelTab.Content = mergeJoinOutputPanel;

            // Inserting at 1 keeps the property tab last, which the lookup of the
            // PropertyConfigForm below depends on.
            dialog.Panel.GroupsTab.Items.Insert(1, outputPanelTab);

            var viewModel = new SortConverterConfigViewModel(context, converter);
            dialog.DataContext = viewModel;
            mergeJoinKeyPanel.SetDataContext(viewModel);
            mergeJoinOutputPanel.SetDataContext(viewModel);

            // PropertyConfigForm에 데이터 연결
            var propertyTab = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
            // The last tab's content is cast to PropertyConfigForm; any other content throws here.
            var propertyConfigForm = (PropertyConfigForm)propertyTab.Content;
            var commentViewModel = new CommentConfigViewModel(model);
            propertyConfigForm.DataContext = commentViewModel;

            // The input data field binds to the view model by the property names passed as
            // strings.
            ConfigDialogUtil.AddField(dialog.Panel.CustomPanel, ScriptStrings.ComponentInputData, CreateInputDataComponent(viewModel, "InputDataList", "InputDataSelectedItem"));

            dialog.Finished += delegate
                {
                    // The view model is applied before ApplyConfigAsync so the converter already
                    // holds the edited settings.
                    viewModel.Apply();
                    converter.Comment = commentViewModel.Comment;
                    // RefreshIO runs in the callback whatever exception value it receives.
                    ConverterUtil.ApplyConfigAsync(converter,
                                                   exception => converter.RefreshIO());
                };

            dialog.PostFinished += (sender, args) => UpdateInputDataFlow(script, converter, converter.Input, "main_data");

            return dialog;
        }
    }
}
