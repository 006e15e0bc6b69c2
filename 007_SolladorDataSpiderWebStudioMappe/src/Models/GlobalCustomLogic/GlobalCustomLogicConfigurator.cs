/*
 * Builds LogicModel instances for global custom logic icons and keeps them consistent when their
 * properties change. CreateLogicModel gives each model an empty definitionId property and a
 * handlerCount property of "0", and subscribes a handler to each. A definition id change looks the
 * definition up in the service's loaded Definitions and sets the error state and display name. A
 * handler count change rebuilds the input types. Both creation and reconfiguration throw
 * ArgumentException inside a CustomLogic mapping.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.GlobalCustomLogic
{
    public class GlobalCustomLogicConfigurator : LogicConfigurator
    {

        public LogicModel CreateLogicModel(MappingDocumentModel mapping, string id = null)
        {
            if (mapping.MappingType == MappingType.CustomLogic)
                throw new ArgumentException(CustomLogicStrings.ConfiguratorCantPutCustomLogicError);

            // The model starts with no inputs and one String output; inputs appear only once
            // handlerCount rises above zero.
            var logicModel = new LogicModel(mapping, id)
            {
                ImageUri = LogicIconImageUri,
                DisplayName = CustomLogicStrings.ConfiguratorDisplayName,
                Description = CustomLogicStrings.ConfiguratorDesciption,
                ClassName = LogicIconClassName,
                InputTypes = new HandlerType[] { },
                OutputType = HandlerType.String,
            };

            var definitionIdProp = new SimpleProperty(CustomLogicUtil.KeyDefinitionId, string.Empty);
            var handlerCountProp = new SimpleProperty(CustomLogicUtil.KeyHandlerCount, "0");
            logicModel.Properties = new Property[]
            {
                definitionIdProp,
                handlerCountProp,
            };
            // Each lambda captures logicModel, so each handler reconfigures only the model it was
            // created with.
            definitionIdProp.PropertyValueChanged += (s, e) => ConfigureModel(e, logicModel);
            handlerCountProp.PropertyValueChanged += (s, e) => ConfigureInputTypes(e, logicModel);
            return logicModel;
        }

        private static
        void ConfigureModel(PropertyChangedEventArgs e, LogicModel logicModel)
        {
            if (logicModel.MappingDocumentModel.MappingType == MappingType.CustomLogic)
                throw new ArgumentException(CustomLogicStrings.ConfiguratorCantConfigureCustomLogicError);

            var oldDefinitionId = ((SimpleProperty)e.OldValue).Value;
            var newDefinitionId = ((SimpleProperty)e.NewValue).Value;

            // An unchanged id leaves the error state and display name as they are.
            if (oldDefinitionId == newDefinitionId)
                return;
            var service = logicModel.MappingDocumentModel.MapperContext.GetService<IGlobalCustomLogicService>();
            // Only definitions the service already holds are searched; nothing is fetched here.
            var definition = service.Definitions.FirstOrDefault(d => d.Id == newDefinitionId);
            var definitionExists = definition != null;
            logicModel.GlobalCustomLogicDefinitionExists = definitionExists;
            // An unknown id marks the model as errored and keeps its previous DisplayName.
            if (!definitionExists)
            {
                logicModel.HasError = true;
                return;
            }
            logicModel.HasError = false;
            // A definition named Sum with the comment total gives Sum(total); a null or empty
            // comment gives just Sum.
            logicModel.DisplayName = definition.Name + (string.IsNullOrEmpty(definition.Comment) ? "" : ("(" + definition.Comment + ")"));
        }

        private static
        void ConfigureInputTypes(PropertyChangedEventArgs e, LogicModel logicModel)
        {
            if (logicModel.MappingDocumentModel.MappingType == MappingType.CustomLogic)
                throw new ArgumentException(CustomLogicStrings.ConfiguratorCantConfigureCustomLogicError);

            // TryParse leaves 0 when the text is not a number, so text that cannot be parsed
            // counts as zero handlers.
            int newHandlerCount;
            int.TryParse(((SimpleProperty)e.NewValue).Value, out newHandlerCount);

            int oldHandlerCount;
            int.TryParse(((SimpleProperty)e.OldValue).Value, out oldHandlerCount);

            if (oldHandlerCount == newHandlerCount)
                return;
            // Every input is typed String; for example, a new count of 3 gives three String
            // inputs, which replace the previous array.
            HandlerType[] inputTypes = new HandlerType[newHandlerCount];
            for (int i = 0; i < newHandlerCount; i++)
                inputTypes[i] = HandlerType.String;
            logicModel.InputTypes = inputTypes;
        }

        public static readonly Uri LogicIconImageUri = new Uri("/WebStudio.Mapper;component/Images/GlobalDefinedIcon.png", UriKind.Relative);
        public static readonly string LogicIconClassName = "com.sollador.ds.mapper.model.GlobalCustomLogicIcon";

        public Uri ImageUri
        {
            get { return LogicIconImageUri; }
        }

        public string ClassName
        {
            get { return LogicIconClassName; }
        }

        /// <summary>
        /// IsLoading is always false, and Loaded starts with a no-op handler.
        /// </summary>
        public bool IsLoading
        {
            get { return false; }
        }

        public event EventHandler Loaded = (sender, e) => { };
    }
}
