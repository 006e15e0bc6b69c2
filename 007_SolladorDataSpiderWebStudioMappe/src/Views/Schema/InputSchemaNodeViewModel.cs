/*
 * Tree node for an input schema whose label and icon come either from a referenced global schema
 * or from the component that feeds the schema. The component-taking factory adds the node first
 * and then sets VariableProcessingComponentModel. When InputGlobalSchemaName on that component is
 * non-empty, the label and icon switch to the global-schema form. A name change on the schema
 * raises a Label refresh; the handler is attached in the constructor and removed in Dispose before
 * the base is disposed.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Models.IO;
namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    // Close時にInputSchemaModelとの紐付けが解除されていないといけない
	public class InputSchemaNodeViewModel : SchemaNodeViewModel
	{
        public static InputSchemaNodeViewModel CreateInputSchemaNode(MappingTreeNodeViewModel parent, InputSchemaModel model, VariableProcessingComponentModel component)
        {
			var node = CreateInputSchemaNode(parent, model);
			node.VariableProcessingComponentModel = component;
			return node;
		}

		public static InputSchemaNodeViewModel CreateInputSchemaNode(MappingTreeNodeViewModel parent, InputSchemaModel model, int index = -1)
		{
			var node = new InputSchemaNodeViewModel(parent, model);
		    AddChildNode(parent, index, node);
            return node;
		}


        protected InputSchemaNodeViewModel(MappingTreeNodeViewModel parent, InputSchemaModel inputSchema)
			: base(parent, inputSchema)
		{
			inputSchema.NameChanged += OnInputSchemaNameChanged;
		}

		public override void Dispose()
		{
			var inputSchema = InputSchema;
			inputSchema.NameChanged -= OnInputSchemaNameChanged;
			base.Dispose();
		}

        public override string Label
        {
            get
            {
                if (IsReferringGlobalSchema())
                {
                    // For example, schema name "Orders" with global schema "Common" gives
                    // Orders(Common).
                    return GetRawLabel() + "(" + VariableProcessingComponentModel.InputGlobalSchemaName + ")";
                }
                else
                {
                    return GetRawLabel();
                }
                
            }
        }

		public override string ImageUri
		{
			get
			{
				// A global-schema reference takes precedence over the component icon, with a
				// separate icon when that global schema is missing.
				if (IsReferringGlobalSchema())
				{
					if (IsGlobalSchemaPresent)
					{
						return @"/WebStudio.Mapper;component/Images/global_schema.png";
					}
					else
					{
						return @"/WebStudio.Mapper;component/Images/global_schema_missing.png";
					}
				}

				var inputComponent = InputSchema.InputComponent;
				if (inputComponent != null)
				{
                    // Script-origin components show the XML icon; with no input component the icon
                    // is an empty string.
                    return inputComponent.ComponentName == "ScriptOriginComponent"
                               ? IoTypeHelper.ToImageUri(IoType.Xml)
                               : inputComponent.IconUri.OriginalString;
				}

				return "";
			}
			set
			{
				base.ImageUri = value;
			}
		}

		public string KeyName
		{
			get { return InputSchema.KeyName; }
		}

		public ComponentModel ComponentModel
		{
			get { return InputSchema.InputComponent; }
		}

		public InputSchemaModel InputSchema
		{
			get { return (InputSchemaModel) Schema; }
		}


		private void OnInputSchemaNameChanged(object sender, ValueChangedEventArgs<string> valueChangedEventArgs)
		{
			NotifyPropertyChanged("Label");
		}

		private string GetRawLabel()
		{
			// Without an input component the schema shows the base's temporary label instead of
			// its name.
			if (InputSchema.InputComponent != null)
			{
				return InputSchema.Name;
			}
			else
			{
				return TemporarySchemaLabel;
			}
		}

        /// <summary>
        /// False when no processing component is attached or when its input global schema name is
        /// empty.
        /// </summary>
        private bool IsReferringGlobalSchema()
        {
            if (VariableProcessingComponentModel == null)
            {
                return false;
            }
            else
            {
                return VariableProcessingComponentModel.InputGlobalSchemaName.Length > 0;
            }
            
        }

	}
}
