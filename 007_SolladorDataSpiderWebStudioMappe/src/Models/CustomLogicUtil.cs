/*
 * Reads and writes the two SimpleProperty values, definitionId and handlerCount, that a global
 * custom logic icon keeps in its LogicModel, and tells custom logic icons apart by ClassName. It
 * also keeps stored handler counts in step with definitions fetched from
 * IGlobalCustomLogicService. The asynchronous paths share one order: a definition id is read or
 * set first, the service hands definition content to a callback, and that callback writes the
 * handler count and, where needed, removes links.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public static class CustomLogicUtil
    {
        public const string KeyDefinitionId = "definitionId";
        public const string KeyHandlerCount = "handlerCount";

        /// <summary>
        /// Fails through Assert when the property is missing or is not a SimpleProperty, so every
        /// accessor below needs a model that carries both keys, as models built by
        /// GlobalCustomLogicConfigurator do.
        /// </summary>
        private static SimpleProperty GetSimpleProperty(
            LogicModel logicModel, string propertyName)
        {
            var prop = logicModel.GetProperty(propertyName);
            Assert.NotNull(prop, "LogicModel.Fields[\"" + propertyName + "\"]");
            Assert.IsTrue(prop is SimpleProperty, propertyName + " is SimpleProperty");
            return (SimpleProperty)prop;
        }

        public static string GetDefinitionId(LogicModel logicModel)
        {
            var definitionIdField = GetSimpleProperty(logicModel, KeyDefinitionId);
            return definitionIdField.Value;
        }

        public static void SetDefinitionId(LogicModel logicModel, string definitionId)
        {
            var definitionIdField = GetSimpleProperty(logicModel, KeyDefinitionId);
            definitionIdField.Value = definitionId;
        }

        /// <summary>
        /// int.Parse throws if the stored text is not a whole number; the configurator starts this
        /// value at "0".
        /// </summary>
        public static int GetHandlerCount(LogicModel logicModel)
        {
            var handlerCountField = GetSimpleProperty(logicModel, KeyHandlerCount);
            return int.Parse(handlerCountField.Value);
        }

        public static void SetHandlerCount(LogicModel logicModel, int handlerCount)
        {
            var handlerCountField = GetSimpleProperty(logicModel, KeyHandlerCount);
            handlerCountField.Value = handlerCount.ToString();
        }

        /// <summary>
        /// Local and global custom logic are told apart only by ClassName, matched against the
        /// constant each configurator assigns.
        /// </summary>
        public static bool IsLocalCustomLogic(LogicModel logicModel)
        {
            return logicModel.ClassName == CustomLogicConfigurator.CustomLogicClassName;
        }

        public static bool IsGlobalCustomLogic(LogicModel logicModel)
        {
            return logicModel.ClassName == GlobalCustomLogicConfigurator.LogicIconClassName;
        }

        public static bool IsCustomLogic(LogicModel logicModel)
        {
            return IsLocalCustomLogic(logicModel)
                || IsGlobalCustomLogic(logicModel);
        }

        /// <summary>
        /// Starts one asynchronous refresh per global custom logic icon in the document and skips
        /// all other logics; the method returns before those callbacks run.
        /// </summary>
        public static
        void UpdateGclHandlerCount(IGlobalCustomLogicService gclService, MappingDocumentModel mappingDocument,
            Action<LinkModel> deleteLink)
        {
            foreach (var logicModel in mappingDocument.Logics)
            {
                UpdateGclHandlerCount(gclService, mappingDocument, logicModel, deleteLink);
            }
        }

        public static
        void UpdateGclHandlerCount(IGlobalCustomLogicService gclService, MappingDocumentModel mappingDocument, LogicModel logicModel,
            Action<LinkModel> deleteLink)
        {
            if (CustomLogicUtil.IsGlobalCustomLogic(logicModel))
            {
                string definitionId = CustomLogicUtil.GetDefinitionId(logicModel);
                var logic = logicModel;
                // The callback may run after this method has returned; a null content is ignored
                // there.
                gclService.GetDefinitionContentAsync(definitionId, content =>
                    UpdateGcl(mappingDocument, deleteLink, logic, content));
            }
        }

        /// <summary>
        /// When the definition's InputHandlerCount differs from the stored count, it stores the new
        /// count and marks the logic modified. If the count shrank, every link whose OutputTarget
        /// is this logic is deleted, not only links above the new count; for example, going from 3
        /// to 2 removes all links into the logic.
        /// </summary>
        private static void UpdateGcl(
            MappingDocumentModel mappingDocument, Action<LinkModel> deleteLink, LogicModel logic, GlobalCustomLogicDefinitionContent content)
        {
            if (content == null)
                return;
            var oldHandlerCount = CustomLogicUtil.GetHandlerCount(logic);
            var newHandlerCount = content.InputHandlerCount;
            if (oldHandlerCount != newHandlerCount)
            {
                CustomLogicUtil.SetHandlerCount(logic, newHandlerCount);
                logic.IsModified = true;
                if (newHandlerCount < oldHandlerCount)
                {
                    // Links are gathered first and deleted afterwards, so deleteLink is not called
                    // while mappingDocument.Links is being enumerated.
                    List<LinkModel> deletelinkList = new List<LinkModel>();
                    foreach (var link in mappingDocument.Links)
                    {
                        if (link.OutputTarget == logic)
                            deletelinkList.Add(link);
                    }
                    deletelinkList.ForEach(deleteLink);
                }
            }
        }

        /// <summary>
        /// Stores the definition id at once, then fetches the definition asynchronously. The
        /// handler count is written only when content comes back, but callback is invoked either
        /// way, so the caller receives the model even without content.
        /// </summary>
        public static
        void SetupGlobalCustomLogic(string definitionId, LogicModel logicModel, MappingDocumentModel mapping,
            Action<LogicModel> callback)
        {
            CustomLogicUtil.SetDefinitionId(logicModel, definitionId);

            var service = mapping.MapperContext.GetService<IGlobalCustomLogicService>();
            service.GetDefinitionContentAsync(definitionId, content =>
            {
                if (content != null) {
                    CustomLogicUtil.SetHandlerCount(logicModel, content.InputHandlerCount);
                }
                callback(logicModel);
            });
        }

        /// <summary>
        /// Copies only display and error state; the definitionId and handlerCount properties are
        /// not copied.
        /// </summary>
        public static
        void CopyGlobalCustomLogic(LogicModel source, LogicModel target)
        {
            target.DisplayName = source.DisplayName;
            target.HasError = source.HasError;
            target.GlobalCustomLogicDefinitionExists = source.GlobalCustomLogicDefinitionExists;
        }
    }
}
