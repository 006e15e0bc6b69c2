/*
 * Represents one global custom logic definition as a palette item that creates a logic icon bound
 * to that definition. The item's label is the definition name, and its tooltip adds the comment in
 * parentheses when the comment is not empty.
 */
using System;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.GlobalCustomLogic
{
    public sealed class GlobalCustomLogicIconPaletteItemViewModel : LogicIconPaletteItemViewModel
    {
        private readonly GlobalCustomLogicDefinitionNode definition;
        private readonly string comment;
        public GlobalCustomLogicIconPaletteItemViewModel(Framework.Services.IServices services, GlobalCustomLogicDefinitionNode definition, string mappingType)
            : base(services, definition.Name, GlobalCustomLogicConfigurator.LogicIconClassName, mappingType, true)
        {
            this.definition = definition;
            this.comment = definition.Comment;
        }

        public override string ToolTip
        {
            get {
                if (comment != "")
                    return this.Label + "(" + comment + ")";
                else
                    return this.Label;
            }
        }
	
        /// <summary>
        /// The base class creates the model first; SetupGlobalCustomLogic then sets its definition
        /// id and, once the definition content arrives, its handler count, before the caller's
        /// callback receives the model.
        /// </summary>
        public override void CreateLogicModelAsync(MappingDocumentModel mapping, Action<LogicModel> callback)
        {
            base.CreateLogicModelAsync(mapping, logicModel =>
            {
                CustomLogicUtil.SetupGlobalCustomLogic(definition.Id, logicModel, mapping, callback);
            });
        }
    }
}
