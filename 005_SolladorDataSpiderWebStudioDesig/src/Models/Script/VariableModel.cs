/*
 * Represents a script variable as a set of named fields: name, initial value, test argument value,
 * type string, input and output flags, and comment. Changes to these fields are broadcast as
 * designer events. The constructor stores the owning script and calls Setup, which hooks change
 * listeners on the name, flag and type fields. Each listener sends its event to every script in
 * the project through NotifyEventToAllScript, which stays silent while the owning script is
 * loading. SetProperties fills the fields from a property list matched by field name and then
 * marks the model modified.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
	public class VariableModel : DataModel, NamedObject
	{
		public const string KeyName = "name";
		public const string KeyInitialValue = "initialValue";
		public const string KeyTestArgValue = "testArgumentValues";
		public const string KeyValueType = "valueType";
		public const string KeyInputParam = "inputParam";
		public const string KeyOutputParam = "outputParam";
        public const string KeyComment = "comment";
        
		
		/// <summary>
		/// Seeded with empty delegates so they can be raised with no null check when nobody has
		/// subscribed.
		/// </summary>
		public event ValueChangedEventHandler<bool> InputParamChanged = delegate {};
		public event ValueChangedEventHandler<bool> OutputParamChanged = delegate {};

		private ScriptContent script;
		/// <summary>
		/// Kept outside the field set, so changing it raises no field change event and no designer
		/// event.
		/// </summary>
		private int index;

		public VariableModel(ScriptContent script) : this( script, null){}

		public VariableModel(ScriptContent script, string id) : base(id) {
			this.script = script;
			Setup();
		}

		/// <summary>
		/// 스크립트 컨텐츠 
		/// </summary>
		public ScriptContent Script {
			get { return script; }
			set { this.script = value; }		
		}

		/// <summary>
		/// 변수명
		/// </summary>
		public string Name
		{
			get { return (string)this.Fields[KeyName].Value; }
			set { this.Fields[KeyName].Value = value; }
		}

		/// <summary>
		/// 변수의 초기값
		/// </summary>
		public string InitialValue
		{
			get { return (string)this.Fields[KeyInitialValue].Value; }
			set { this.Fields[KeyInitialValue].Value = value; }
		}

		/// <summary>
		/// 테스트실행시 변수에 설정될 값 
		/// </summary>
		public string TestArgValue
		{
			get { return (string)this.Fields[KeyTestArgValue].Value; }
			set { this.Fields[KeyTestArgValue].Value = value; }
		}

		/// <summary>
		/// 입력파라메터 여부
		/// </summary>
		public bool InputParam {
			get { return (bool) this.Fields[KeyInputParam].Value; }
			set {
				this.Fields[KeyInputParam].Value = value;
			}
		}
		/// <summary>
		/// 참조에서 외부입력 파라메터 여부 
		/// </summary>
		public bool OutputParam
		{
			get { return (bool) this.Fields[KeyOutputParam].Value; }
			set { this.Fields[KeyOutputParam].Value = value; }
		}

		public int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		/// <summary>
		/// 변수의 타입을 문자열로 정의한 것 
		/// </summary>
		public string ValueTypeString
		{
			get { return (string)this.Fields[KeyValueType].Value; }
			set { this.Fields[KeyValueType].Value = value; }
		}

		/// <summary>
		/// 변수 타입(ScriptType)
		/// </summary>
		public IoType ValueType 
		{
			// Converts through the type string on every access, so ValueTypeString is the only
			// stored form. Setting ValueType therefore goes through the valueType field and raises
			// its change event.
			get {
				return IoTypeHelper.FromTypeString(ValueTypeString);
			}			
			set {
				ValueTypeString = IoTypeHelper.ToTypeString(value);
			}
		}
		
		/// <summary>
		/// Tolerates a field set that lacks the comment entry: the getter then returns "" and the
		/// setter silently drops the value.
		/// </summary>
		public string Comment {
			get {
				return this.Fields.ContainsKey(KeyComment)? (string) this.Fields[KeyComment].Value : "";
			}
			set {
				if(this.Fields.ContainsKey(KeyComment)) {
					this.Fields[KeyComment].Value = value;
				}
			}
		}
		
		/// <summary>
		/// The boolean fields start as false rather than null, so the (bool) casts in InputParam
		/// and OutputParam read a value from the start.
		/// </summary>
		protected override void Initialize() {
			AddField(new StringField(KeyName, string.Empty));
			AddField(new StringField(KeyInitialValue, string.Empty));
			AddField(new StringField(KeyTestArgValue, string.Empty));
			AddField(new StringField(KeyValueType, string.Empty));
			AddField(new BooleanField(KeyInputParam, false));
			AddField(new BooleanField(KeyOutputParam, false));
			AddField(new StringField(KeyComment, string.Empty));
			
			
		}
			
		public void Setup()
		{
			Fields[KeyName].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs a) {
				// Carries both the old and the new name to every script in the project.
				NotifyEventToAllScript(new IdentifiableNameChangeEventArgs(this.script, (string)a.OldValue, (string)a.NewValue));
			};
			Fields[KeyInputParam].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs a)  {
				// The event's new value is read back from the field through InputParam, and
				// afterwards every script is told that the variable's I/O role changed.
				InputParamChanged(this, new ValueChangedEventArgs<bool>((bool)a.OldValue, this.InputParam));
				NotifyEventToAllScript(new VariableIOTypeChangeEventArgs(this.script));	
			};
			Fields[KeyOutputParam].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs a) {
				OutputParamChanged(this, new ValueChangedEventArgs<bool>((bool)a.OldValue, this.OutputParam));
				NotifyEventToAllScript(new VariableIOTypeChangeEventArgs(this.script));
			};
			Fields[KeyValueType].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs a) {
				NotifyEventToAllScript(new VariableValueTypeChangeEventArgs(this.script));
			};
		}
		
		
		/// <summary>
		/// Returns without doing anything while the owning script is loading, so values set during
		/// load raise no events. Otherwise every script of the project receives the event, this
		/// variable's own script included.
		/// </summary>
		private void NotifyEventToAllScript(DesignerEventArgs a) {
            if (Script.IsLoading)
				return;
			else {
				foreach (ScriptModel scriptModel in Script.ScriptModel.Project.Scripts) {
                    scriptModel.ScriptContent.OnDesignerEvent(this, a);
                }
				if (a is IdentifiableNameChangeEventArgs) {
					IdentifiableNameChangeEventArgs ce = (IdentifiableNameChangeEventArgs)a;
					// A first naming, where the old name is empty, stops here after the broadcast.
					if (string.IsNullOrEmpty(ce.OldName) == true)
						return;

					// The service update runs only while container models are not loaded, and only
					// when looking up the new name finds this same variable by ID. If the name
					// resolves to no variable or to a different one, the update is skipped.
					if (!Script.ContainerModelsLoaded) {
						var variable = Script.VariableByName(this.Name);
						if (variable == null || variable.ID != this.ID)
							return;
						Script.DesignerContext.GetService<IScriptService>().UpdateVariableAsync(Script.ScriptModel, this, null);
						
					} 
				}
            }
        }
		
		/// <summary>
		/// Properties are indexed by their Name. A field with no matching property keeps its
		/// current value, yet IsModified is set even when nothing matched.
		/// </summary>
		public void SetProperties(Property[] properties) {
			Dictionary<string, Property> map = ArrayUtil.Map<string, Property>(properties, delegate(Property prop) {
				return prop.Name;
			});

			SetPropertyToStringField((StringField)this.Fields[KeyName], map);
			SetPropertyToStringField((StringField)this.Fields[KeyInitialValue], map);
			SetPropertyToStringField((StringField)this.Fields[KeyTestArgValue], map);
			SetPropertyToStringField((StringField)this.Fields[KeyValueType], map);
			SetPropertyToBooleanField((BooleanField)this.Fields[KeyInputParam], map);
			SetPropertyToBooleanField((BooleanField)this.Fields[KeyOutputParam], map);
			SetPropertyToStringField((StringField)this.Fields[KeyComment], map);
			
			IsModified = true;
		}
		
		/// <summary>
		/// This method clones current VariableModel instance.
		/// </summary>
		/// <returns>Cloned VariableModel instance.</returns>
		public VariableModel Copy() {
			// The cast requires base.Copy to return an object whose runtime type is VariableModel.
			DataModel model = base.Copy();
			return (VariableModel)model;
		}		
		private void SetPropertyToStringField(StringField field, Dictionary<string, Property> map)
        {
        	if (map.ContainsKey(field.Name) == true) 
			{
				// A matching property is cast to SimpleProperty, so a property of another type
				// under a field name throws InvalidCastException.
				field.TypedValue = ((SimpleProperty)map[field.Name]).Value;
			}		
        }
        
        private void SetPropertyToBooleanField(BooleanField field, Dictionary<string, Property> map)
        {
        	if (map.ContainsKey(field.Name) == true)
        	{
				bool value = field.TypedValue;
				// TryParse writes false into value when parsing fails, so the seeded current value
				// does not survive bad text. "True" and "false" parse regardless of case, while
				// "yes" or "1" become false.
				bool.TryParse(((SimpleProperty)map[field.Name]).Value, out value);
				field.TypedValue = value;
        	}
        }
    }

}
