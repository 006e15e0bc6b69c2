/*
 * Builds the designer-service commands that create and update the property configurator of a logic
 * icon, and reads input handler types back from the server's reply. The base class gets clones of
 * the model's properties, while this class keeps the model itself to read its class name and input
 * links. Both commands carry a "logicIcon" param with the model's class name. For the If icon
 * class, that param also gets one "inputSource" child per connected input link.
 * HandleResponseReceive stores the handler types from the first result before passing the response
 * to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class LogicPropertyConfigurator : PropertyConfigurator
    {
        /// <summary>
        /// Compared with model.ClassName; only logic icons of exactly this class get "inputSource"
        /// children in their create and update commands.
        /// </summary>
        private const string IfIcon = "com.sollador.ds.mapper.model.IfIcon";

        private readonly LogicModel model;
        /// <summary>
        /// Defaults to true and is changed only by the three-argument constructor; only the create
        /// command sends it.
        /// </summary>
        private readonly bool notifyParameterUpdated = true;
        /// <summary>
        /// Stays null until a response carrying "inputHandlerTypes" is handled for a logic model
        /// that is not a merge logic.
        /// </summary>
        private HandlerType[] inputHandlerTypes;

        public LogicPropertyConfigurator(StudioContext context, LogicModel model)
            : base(context, ArrayUtil.Convert<Property, Property>(model.Properties, prop => prop.Clone()))
        {
            this.model = model;
        }

        public LogicPropertyConfigurator(StudioContext context, LogicModel model, bool notifyParameterUpdated) 
            :this(context, model)
        {
            this.notifyParameterUpdated = notifyParameterUpdated;
        }

        /// <summary>
        /// The flag is written with bool.ToString, so the attribute reads "True" or "False".
        /// </summary>
        protected override Command NewCreateCommand()
        {
            String className = model.ClassName;
            Param logiconParam = new Param("logicIcon").Attr("className", className)
                .Attr("notifyParameterUpdated", notifyParameterUpdated.ToString());
            if (IfIcon.Equals(className))
            {
                AddInputSourceParam(logiconParam);
            }
            var command = new Command("createLogicConfigurator");
            command.AddParam(logiconParam);
            return command;
        }

        /// <summary>
        /// Same shape as the create command, but without the notifyParameterUpdated attribute.
        /// </summary>
        protected override Command NewUpdateCommand()
        {
            String className = model.ClassName;
            Param logiconParam = new Param("logicIcon").Attr("className", className);
            if (IfIcon.Equals(className))
            {
                AddInputSourceParam(logiconParam);
            }
            Command command = new Command("updateLogicProperty");
            command.AddParam(logiconParam);
            return command;
        }

        protected override string Uri
        {
            get { return "designerService"; }
        }

        public HandlerType[] InputHandlerTypes
        {
            get
            {
                return this.inputHandlerTypes;
            }
        }

        public override void HandleResponseReceive(Response response, 
            Action<ActionResponse> callback = null)
        {
            // Only the first result is read, so the response must contain at least one.
            var result = response.Results[0];
            // For merge logic, handler types are not read, and any array stored earlier is kept.
            if (!this.model.IsMergeLogic)
            {
                var inputHandlerTypesParam = result.GetParam("inputHandlerTypes");
                // If the reply has no such param, the earlier value, which may be null, stays in
                // place.
                if (inputHandlerTypesParam != null)
                {
                    var handlerTypes = new List<HandlerType>();
                    foreach (var param in inputHandlerTypesParam.GetParams("handlerType"))
                    {
                        // Adds one entry per "handlerType" child, in reply order, resolving its
                        // "type" attribute through HandlerTypes.GetHandlerType.
                        handlerTypes.Add(HandlerTypes.GetHandlerType(param["type"]));
                    }
                    this.inputHandlerTypes = handlerTypes.ToArray();
                }
            }
            // Base processing runs only after the handler types have been stored.
            base.HandleResponseReceive(response, callback);
        }

        /// <summary>
        /// Logic with the custom logic class name gets no constraints at all; every other class
        /// uses the base behaviour.
        /// </summary>
        public void CreateConstraints()
        {
            if (model.ClassName == CustomLogicConfigurator.CustomLogicClassName)
            {
                return;
            }
            base.CreateConstraints();
        }


        /// <summary>
        /// Walks connector indexes 0 to InputLinkCount-1 and skips null links. A mapping property's
        /// name is written as "Component.Property"; for example, property Amount of component
        /// Sheet1 on connector 1 gives "Sheet1.Amount" with index="1". Logic and schema element
        /// sources use their Comment. Each child keeps the link's own ConnectorIndex, so a skipped
        /// link leaves a gap in the indexes.
        /// </summary>
        private void AddInputSourceParam(Param logicIconParam)
        {
            int inputLinkCount = model.InputLinkCount;
            for (int i = 0; i < inputLinkCount; i++)
            {
                var link = model.GetInputLink(i);
                if (link == null)
                {
                    continue;
                }
                String connectorIndex = link.ConnectorIndex.ToString();
                InputSource inputSource = link.InputSource;
                if (inputSource is MappingPropertyModel)
                {
                    MappingPropertyModel mappingProperty = (MappingPropertyModel)inputSource;
                    logicIconParam.AddParam(
                        new Param("inputSource", mappingProperty.ComponentName + "." + mappingProperty.PropertyName).
                            Attr("index", connectorIndex).Attr("type", mappingProperty.Type));
                } else if (inputSource is LogicModel)
                {
                    LogicModel logicModel = (LogicModel)inputSource;
                    logicIconParam.AddParam(
                        new Param("inputSource", logicModel.Comment).
                            Attr("index", connectorIndex).Attr("type", logicModel.Type));
                } else if (inputSource is SchemaElementModel) {
                    SchemaElementModel schemaElementModel = (SchemaElementModel)inputSource;
                    logicIconParam.AddParam(
                        new Param("inputSource", schemaElementModel.Comment).
                            Attr("index", connectorIndex).Attr("type", schemaElementModel.Type));
                } else
                {
                    // Any other source must be a MappingIOModel, because the explicit cast throws
                    // InvalidCastException otherwise; its Name becomes the text.
                    MappingIOModel mappingIOModel = (MappingIOModel)inputSource;
                    logicIconParam.AddParam(
                        new Param("inputSource", mappingIOModel.Name).
                            Attr("index", connectorIndex).Attr("type", mappingIOModel.Type));
                }
            }
        }
    }
}
