/*
 * Backs the settings dialog for a schema attribute. It loads the attribute's qualified name and
 * comment into editable properties and shows the comment in a single settings group. The name is
 * validated on every change, and the edited values are written to the model only when Apply runs.
 * Name errors cover empty names, strings that XmlReader.IsName rejects, and names listed in the
 * caller's existNames array, all reported under the "Name" key.
 */
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using System.Xml;
using Sollador.DataSpider.Framework.Util;
using System.ComponentModel;
using System;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class SchemaAttributeConfigViewModel : TemplatePropertyConfigViewModel
    {
        private readonly SchemaAttributeModel model;
        private SimpleProperty comment = new SimpleProperty("comment", "");
        private SimpleProperty index = new SimpleProperty("index", "");
        /// <summary>
        /// Names the caller treats as already taken. They are compared to the edited name with
        /// exact, case-sensitive string equality.
        /// </summary>
        private readonly string[] existNames;

        public SchemaAttributeConfigViewModel(SchemaAttributeModel model, string[] existNames)
        {
            this.model = model;
            this.existNames = existNames;

            // Name is set before the PropertyChanged handler below is subscribed, so the starting
            // value is not validated until the user edits it.
            Name = model.QName;
            comment.Value = model.Comment;

            ConfigElementGroup group = new SimpleConfigElementGroup(
                "defalt",
                MapperStrings.SchemaAttributeConfigSettingTabLabel,
                new ConfigElementField[]{
                    new ConfigElementField(FieldConstraintUtil.CreateFillin("comment", "default", MapperStrings.SchemaAttributeConfigCommentLabel), comment) 
                });
            // Only the comment field appears in this group; the name is edited through the
            // inherited Name property.
            this.Groups.Add(group);

            this.PropertyChanged += (s, e) =>
            {
                // The checks run in order and only the first failure is reported. For example, ""
                // gives the required error, "a b" fails IsName and gives the invalid-name error,
                // and a valid name found in existNames gives the duplicate error.
                if (e.PropertyName == "Name")
                {
                    if (this.Name == "")
                    {
                        this.NotifyPropertyError("Name", MapperStrings.SchemaAttributeConfigNameRequiredError);
                    }
                    else if (XmlReader.IsName(this.Name) == false)
                    {
                        this.NotifyPropertyError("Name", MapperStrings.SchemaAttributeConfigInvalidNameError);
                    }
                    else if (ArrayUtil.Find(existNames, (name) => name == this.Name) != null)
                    {
                        this.NotifyPropertyError("Name", MapperStrings.SchemaAttributeConfigNameDuplicatedError);
                    }
                    else
                    {
                        // The error is cleared only when the name is non-empty, a valid XML name
                        // and not already taken.
                        this.ResetPropertyError("Name");
                    }
                }
            };
        }

        public override string Header
        {
            get { return ""; }
        }


        public override string DisplayName
        {
            get
            {
                // Any kind other than Input gets the output text.
                if (model.InputOutputKind == Mapper.Models.MappingIOModel.InputOutput.Input)
                {
                    return MapperStrings.InputSchemaAttributeConfigDisplayName;
                }
                return MapperStrings.OutputSchemaAttributeConfigDisplayName;
            }
        }

        public override string Description
        {
            get
            {
                if (model.InputOutputKind == Mapper.Models.MappingIOModel.InputOutput.Input)
                {
                    return MapperStrings.InputSchemaAttributeConfigDescription;
                }
                return MapperStrings.OutputSchemaAttributeConfigDescription;
            }
        }

        public override Property[] GetProperties()
        {
            // Returns the index and comment properties but not the name.
            return new Property[] { index, comment };
        }

        /// <summary>
        /// 設定値をモデルに反映します。
        /// </summary>
        public override void Apply(Action callback = null)
        {
            // Name and comment are written before the callback runs, so the callback sees the
            // updated model.
            model.QName = this.Name;
            model.Comment = comment.Value;

            if (callback != null)
            {
                callback();
            }
        }

    }
}
