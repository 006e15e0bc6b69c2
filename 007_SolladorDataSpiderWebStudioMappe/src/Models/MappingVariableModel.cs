/*
 * Mirrors a VariableModel as a mapping input or output. The constructor copies the variable's name
 * and value type into this model and subscribes to the variable's field changes, so later edits to
 * its name or valueType are copied across until OnDispose unsubscribes. Setting VariableType
 * stores the converted value through Type and raises VariableTypeChanged with the old and new
 * values. As a link target it holds at most one input link, in slot 0; other indices are ignored
 * or return null, and loop logic is refused as a source.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class MappingVariableModel : MappingIOModel
	{
		public const string KeyName = "name";

		public static readonly IEnumerable<string> AttributeNames = Array.AsReadOnly(new[]
		{
			"type",
			KeyName
		});

		private readonly VariableModel variable;

		private readonly StringField name = new StringField(KeyName, "");

		private LinkModel inputLink;

		/// <summary>
		/// Starting with an empty handler lets the setter raise the event without a null check.
		/// </summary>
		public event ValueChangedEventHandler<IoType> VariableTypeChanged = (sender, e) => { };

		public MappingVariableModel(InputOutput inputOutput, VariableModel variable)
			: this(inputOutput, variable, null)
		{
		}

		public MappingVariableModel(InputOutput inputOutput, VariableModel variable, string id)
			: base(inputOutput, id)
		{
			Name = variable.Name;
			this.variable = variable;
			// This assignment already raises VariableTypeChanged during construction, but only
			// handlers attached by then run, which at this point is the empty default.
			VariableType = variable.ValueType;
			variable.FieldValueChanged += OnVariableFieldValueChanged;
		}

		protected override void Initialize()
		{
			base.Initialize();
			AddField(name);
		}

		public override void OnDispose()
		{
			base.OnDispose();
			variable.FieldValueChanged -= OnVariableFieldValueChanged;
		}

		public override string Name
		{
			get
			{
				return name.TypedValue;
			}
			set
			{
				name.Value = value;
			}
		}

		public IoType VariableType
		{
			get
			{
				return VariableTypeToIOType(Type);
			}
			set
			{
				IoType originalType = VariableType;
				Type = IOTypeToVariableType(value);
				this.VariableTypeChanged(this, new ValueChangedEventArgs<IoType>(originalType, value));
			}
		}

		public VariableModel Variable
		{
			get
			{
				return this.variable;
			}
		}

		#region 接続制御
		public override int NextConnectableIndex(InputSource input)
		{
			// Loop logic is rejected here; any other source is offered slot 0, the only slot this
			// model has.
			if (input is LogicModel && ((LogicModel)input).IsLoopLogic)
			{
				// ループ論理をローカル変数またはグローバル変数に接続しようとしている
				throw new MappingException(MapperStrings.LoopLogicMustLinkToOutputSchemaElement);
			}

			return 0;
		}

		public override int InputLinkCount
		{
			get
			{
				// The count is 1 when the single slot holds a link and 0 when it is empty.
				return this.inputLink != null ? 1 : 0;
			}
		}

		public override LinkModel GetInputLink(int index)
		{
			return index == 0 ? this.inputLink : null;
		}

		public override void SetInputLink(int index, LinkModel link)
		{
			if (index == 0)
			{
				this.inputLink = link;
				NotifyInputLinkAdded(index, link);
			}
		}

		public override void RemoveInputLink(int index)
		{
			if (index == 0)
			{
				// The link is saved before the slot is cleared so listeners are still told which
				// link went away.
				LinkModel link = this.inputLink;
				this.inputLink = null;
				NotifyInputLinkRemoved(index, link);
			}
		}
		#endregion

		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			buf.Append("id = ").AppendLine(ID);
			buf.Append("type = ").AppendLine(Type);
			buf.Append("name = ").AppendLine(Name);
			return buf.ToString();
		}

		private void OnVariableFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			// Only the variable's name and valueType fields are mirrored; changes to any other
			// field are ignored.
			switch (field.Name)
			{
				case KeyName:
					Name = this.variable.Name;
					break;
				case "valueType":
					VariableType = this.variable.ValueType;
					break;
			}
		}
	}
}
