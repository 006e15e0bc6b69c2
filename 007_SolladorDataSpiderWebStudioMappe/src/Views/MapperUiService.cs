/*
 * Drives the mapper's schema dialogs. LoadSchema offers three sources: another component's output,
 * an XML file, or a DTD file. LoadGlobalSchema applies a schema chosen from a global list and
 * records its name on the component. RegisterGlobalSchema hands the current schema text to the
 * designer's register dialog. Each wizard applies its result in its Closed handler and acts only
 * when the result is Finish. The file-based loads go through an asynchronous designer-service
 * command and set the schema in the response callback.
 */
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using System;
using Response = Sollador.DataSpider.WebStudio.Models.Communication.Response;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class MapperUiService : IMapperUiService
    {
        /// <summary>
        /// Requires an editable schema. The offered components are the script's XML output names,
        /// minus excludedComponentName, filtered down to those that have a schema.
        /// </summary>
        public void LoadSchema(ScriptContent script, string excludedComponentName, SchemaBaseModel schemaModel)
        {
            Assert.IsTrue(schemaModel.CanEditSchema, "SchemaModel.CanEditSchema");
            var wizardDialog = new WizardDialog(MapperStrings.SchemaReadSchema)
            {
                Width = 550,
                Height = 450,
                MinWidth = 550,
                MinHeight = 450
            };
            var page = new LoadSchemaOptionPage();
            var componentNames = ExcludeSchemalessComponentNames(script, script.GetXmlOutputComponentNames(excludedComponentName));
            var loadSchemaPageViewModel = new LoadSchemaPageViewModel(componentNames);
            page.DataContext = loadSchemaPageViewModel;
            wizardDialog.Append(page);
            // The wizard holds a single page, so Back and Next are hidden.
            wizardDialog.BackButton.Visibility = System.Windows.Visibility.Collapsed;
            wizardDialog.NextButton.Visibility = System.Windows.Visibility.Collapsed;
            wizardDialog.Show(MainContentPanel);
            // The handler is attached after Show, because it is only needed when the dialog
            // closes. The source flags are tested in order (component, then XML, then DTD). If
            // none is set, nothing is loaded.
            wizardDialog.Closed += (s, e) =>
            {
                if (e.Result != WizardDialogResult.Finish)
                {
                    return;
                }
                if (loadSchemaPageViewModel.FromComponent)
                {
                    LoadComponentSchema(script, loadSchemaPageViewModel.ComponentName, schemaModel);
                }
                else if (loadSchemaPageViewModel.FromXmlFile)
                {
                    LoadXmlFileAsSchema(loadSchemaPageViewModel.XmlFilePath, schemaModel);
                }
                else if (loadSchemaPageViewModel.FromDtdFile)
                {
                    LoadDtdSchema(loadSchemaPageViewModel.DtdFilePath, schemaModel);
                }
            };
        }

        /// <summary>
        /// Returns the names that do have a schema, in input order. For example, A (a
        /// variable-processing component whose output root is set) and B (a plain component with
        /// both schema strings empty) give [A].
        /// </summary>
        private static string[] ExcludeSchemalessComponentNames(ScriptContent script, string[] componentNames)
        {
            var excluded = new List<string>();
            foreach (var componentName in componentNames)
            {
                var component = script.GetComponentByName(componentName);
                // A variable-processing component needs output support and a non-null output root
                // element to be kept.
                if (component is VariableProcessingComponentModel)
                {
                    var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)component).MappingModel).MappingDocument;
                    if (!mappingDocument.SupportOutput || mappingDocument.OutputSchema.RootElement == null)
                    {
                        continue;
                    }
                }
                else if (string.IsNullOrEmpty(component.EditedOutputSchema) && string.IsNullOrEmpty(component.DefaultXmlOutput.Schema))
                {
                    continue;
                }
                excluded.Add(componentName);
            }
            return excluded.ToArray();
        }

        /// <summary>
        /// Prefers the schema text the script holds for that output. Failing that, a
        /// variable-processing component's mapping root is serialized. Otherwise the schema is left
        /// unchanged.
        /// </summary>
        private static void LoadComponentSchema(ScriptContent script, string componentName, SchemaBaseModel schemaModel)
        {
            var outputSchema = script.GetOuputSchemaByOutputName(componentName);
            if (!string.IsNullOrEmpty(outputSchema))
            {
                schemaModel.SetSchema(outputSchema);
                return;
            }
            var component = script.GetComponentByName(componentName);
            if (component is VariableProcessingComponentModel)
            {
                var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)component).MappingModel).MappingDocument;
                var outputSchemaElement = mappingDocument.OutputSchema.RootElement;
                schemaModel.SetSchema(SchemaSerializer.Serialize(outputSchemaElement));
            }
        }

        /// <summary>
        /// Sends a loadSchema command with the type set to xml, the file path, and "input" or
        /// "output" for the schema's direction. The callback takes the schema parameter from the
        /// first result.
        /// </summary>
        private static void LoadXmlFileAsSchema(string path, SchemaBaseModel schemaModel)
        {
            var request =
                Request.CreateCommand("loadSchema").Param("schemaFile").Attr("type", "xml").Attr("path", path).Attr(
                    "inputOutput", schemaModel.InputOutput == MappingIOModel.InputOutput.Input ? "input" : "output").Request;
            WebStudio.Models.StudioContext.PostCommandAsync("designerService", request, response =>
            {
                var schema = response.Results[0].GetParam("schema").Text;
                schemaModel.SetSchema(schema);
            }, true, true);
        }

        /// <summary>
        /// Same request and callback as the XML load, except that the type is dtd.
        /// </summary>
        private static void LoadDtdSchema(string path, SchemaBaseModel schemaModel)
        {
            var request =
                Request.CreateCommand("loadSchema").Param("schemaFile").Attr("type", "dtd").Attr("path", path).Attr(
                    "inputOutput", schemaModel.InputOutput == MappingIOModel.InputOutput.Input ? "input" : "output").Request;
            WebStudio.Models.StudioContext.PostCommandAsync("designerService", request, response =>
            {
                var schema = response.Results[0].GetParam("schema").Text;
                schemaModel.SetSchema(schema);
            }, true, true);
        }

        /// <summary>
        /// On Finish, parses the selected schema, clears predicates for output schemas, and sets
        /// the root. It stores the selected name, or an empty string when synchronizing is off, as
        /// the component's input or output global schema name. It then calls finished if given.
        /// Cancelling skips finished.
        /// </summary>
        public void LoadGlobalSchema(StudioContext context, ComponentModel component, SchemaBaseModel schema, Action finished)
        {
            var dialog = new WizardDialog(MapperStrings.LoadGlobalSchema)
            {
                Height = 600,
                Width = 900
            };
            var globalSchemaListViewModel = new LoadGlobalSchemaPageViewModel(context);
            var globalSchemaList = new LoadGlobalSchemaPage()
            {
                DataContext = globalSchemaListViewModel
            };
            globalSchemaList.Init();
            dialog.Append(globalSchemaList);
            dialog.Closed += (s, e) =>
            {
                if (e.Result != WizardDialogResult.Finish)
                {
                    return;
                }
                // SelectedSchema is dereferenced here, so a selection must exist whenever the
                // wizard finishes.
                var schemaElement = schema.ParseSchema(globalSchemaListViewModel.SelectedSchema.Schema);
                var isInput = schema is InputSchemaModel;
                // Any schema model other than InputSchemaModel is treated as output and has its
                // predicates stripped.
                if (!isInput)
                {
                    ClearAllPredicates(schemaElement);
                }
                schema.RootElement = schemaElement;
                var globalSchemaName = globalSchemaListViewModel.IsToSynchronize ? globalSchemaListViewModel.SelectedSchema.Name : "";
                if (isInput)
                {
                    component.InputGlobalSchemaName = globalSchemaName;
                }
                else
                {
                    component.OutputGlobalSchemaName = globalSchemaName;
                }
                if (finished != null)
                {
                    finished();
                }
            };
            // Here the Closed handler is attached before the dialog is shown.
            dialog.Show(MainContentPanel);
        }

        /// <summary>
        /// Depth-first recursion that sets Predicate to an empty string on the element and every
        /// descendant.
        /// </summary>
        private static void ClearAllPredicates(SchemaElementModel element)
        {
            element.Predicate = "";
            foreach (var child in element.Elements)
            {
                ClearAllPredicates(child);
            }
        }

        /// <summary>
        /// Returns without calling finished when there is no root element. Otherwise it builds the
        /// schema text from the root and passes finished on to the designer's register dialog.
        /// </summary>
        public void RegisterGlobalSchema(DesignerContext context, MappingModel mapping, SchemaBaseModel schema, Action finished)
        {
            if (schema.RootElement == null)
            {
                return;
            }
            var isInput = schema is InputSchemaModel;
            var component = mapping.VariableProcessingComponent;
            var schemaText = SchemaBuilder.Build(schema.RootElement);
            var studioUiService = context.GetUiService<IStudioUiService>();
            DesignerUiService.ShowGlobalSchemaRegisterDialog(context, component, isInput, schemaText,
                MainContentPanel, studioUiService, finished);
        }
    }
}
