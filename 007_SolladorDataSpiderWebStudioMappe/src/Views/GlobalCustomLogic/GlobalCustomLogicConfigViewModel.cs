/*
 * Backs the property editor for a global custom logic icon and shows the linked definition's name,
 * group and comment as read-only fields. The constructor copies the definition id out of the logic
 * model. Init then looks that id up in the service's loaded Definitions, fills the three display
 * properties and builds one settings group. Nothing shown in the editor is written back to the
 * model: Apply only invokes its callback, and GetProperties returns the view model's own property
 * objects.
 */
using System.Linq;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Models.GlobalCustomLogic;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.GlobalCustomLogic
{
    public class GlobalCustomLogicConfigViewModel : TemplatePropertyConfigViewModel
    {
        private readonly LogicModel logicModel;
        private readonly IGlobalCustomLogicService service;

        /// <summary>
        /// These SimpleProperty objects hold the values the editor shows and are separate from the
        /// properties stored on the logic model.
        /// </summary>
        private readonly SimpleProperty definitionId = new SimpleProperty("definitionId", string.Empty);
        private readonly SimpleProperty definitionName = new SimpleProperty("definitionName", string.Empty);
        private readonly SimpleProperty groupName = new SimpleProperty("groupName", string.Empty);
        private readonly SimpleProperty comment = new SimpleProperty("comment", string.Empty);

        public GlobalCustomLogicConfigViewModel(LogicModel model)
        {
            logicModel = model;
            service = model.MappingDocumentModel.MapperContext.GetService<IGlobalCustomLogicService>();

            // Must be set before Init, which looks the definition up by this value.
            definitionId.Value = CustomLogicUtil.GetDefinitionId(model);
            Name = model.Comment;
            Init();
        }
        private void Init()
        {
            var definitionNode = service.Definitions.FirstOrDefault(d => d.Id == definitionId.Value);
            // When no definition matches, the name, group and comment fields stay empty strings.
            if (definitionNode != null)
            {
                definitionName.Value = definitionNode.Name;
                // The group shown is the parent of the definition's path.
                groupName.Value = definitionNode.Path.Parent.ToString();
                comment.Value = definitionNode.Comment;
            }

            var definitionNameField = FieldConstraintUtil.CreateFillin("definitionName", "default", CustomLogicStrings.ConfiguratorDefinitionNameLabel);
            var groupNameField = FieldConstraintUtil.CreateFillin("groupName", "default", CustomLogicStrings.ConfiguratorGroupNameLabel);
            var commentNameField = FieldConstraintUtil.CreateMultipleLineFillin("comment", "default", CustomLogicStrings.ConfiguratorDescriptionLabel);
            // All three fields are display-only, so the user cannot change them.
            definitionNameField["editable"] = false;
            groupNameField["editable"] = false;
            commentNameField["editable"] = false;

            Groups.Add(new SimpleConfigElementGroup(
                "default",
                CustomLogicStrings.ConfiguratorSettingsGroupLabel,
                new[] { new ConfigElementField(definitionNameField, definitionName),
                new ConfigElementField(groupNameField, groupName),
                new ConfigElementField(commentNameField, comment) }
            ));
        }

        public override string Header
        {
            get { return string.Empty; }
        }
        public override string DisplayName
        {
            get { return logicModel.DisplayName; }
        }
        public override string Description
        {
            get { return logicModel.Description; }
        }

        /// <summary>
        /// definitionName is shown in the editor but not returned here; only group name, comment
        /// and definition id are returned.
        /// </summary>
        public override Property[] GetProperties()
        {
            return new Property[]
            {
                groupName,
                comment,
                definitionId,
            };
        }

        /// <summary>
        /// No values are written to the logic model; the callback, if there is one, runs
        /// immediately.
        /// </summary>
        public override void Apply(System.Action callback = null)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
