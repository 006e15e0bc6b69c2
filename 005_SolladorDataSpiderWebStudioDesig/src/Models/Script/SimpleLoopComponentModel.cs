/*
 * Models a loop block that repeats a set number of times, held in a loopCount field whose text may
 * include variable references. Outside script loading, a change to the name or the count calls
 * UpdateRelationFields. That method rebuilds the variable-to-argument map and writes the loop
 * flow's memento XML, a one-line Java condition for the engine, and matching argument key and
 * value lists. UpdateModelFields reads the count back from the memento, and CustomValidate checks
 * that it is a natural number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class SimpleLoopComponentModel : LoopComponentModel
    {
        /// <summary>
        /// Same text as the memento element that SerializeModel writes and UpdateModelFields reads.
        /// </summary>
        public static readonly string KeyLoopCount = "loopCount";

        public static readonly string LoopTypeSimple = "simple";

        public static readonly string LabelLoopCount = ScriptStrings.SimpleLoopLoopCount;

        private const string VariableArgPrefix = "var";

        /// <summary>
        /// Maps each variable name to its generated argument name. It is rebuilt before each
        /// relation update and read by Compile, GetArgKeys and GetArgValues, which rely on its
        /// unchanged key order to keep keys and values aligned.
        /// </summary>
        private readonly Dictionary<string, string> variableNameMap = new Dictionary<string, string>();

        public SimpleLoopComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "ConditionalLoopComponent.simple")
        {
        }

        public override string Tooltip
        {
            get
            {
                return ScriptStrings.SimpleLoopTooltip;
            }
            set
            {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.basic.loop";
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            AddField(new StringField(LoopComponentModel.KeyLoopType, LoopTypeSimple));
            // A new loop runs once, the same fallback UpdateModelFields uses for an empty memento.
            AddField(new StringField(KeyLoopCount, "1"));
        }

        protected override void Setup(ScriptContent script)
        {
            base.Setup(script);
            // Skipped while loading, so reading a saved script does not rewrite its loop flow. A
            // rename matters because GetArgValues builds the target value from Name.
            Fields[KeyName].FieldValueChanged += (s, a) =>
            {
                if (Script != null && !Script.IsLoading)
                {
                    RelationModel flow = LoopFlow;
                    if (flow != null)
                    {
                        UpdateRelationFields(flow);
                    }
                }
            };

            // With no loop flow yet, there is nothing to update.
            Fields[KeyLoopCount].FieldValueChanged += (s, a) =>
            {
                if (Script != null && !Script.IsLoading)
                {
                    RelationModel flow = LoopFlow;
                    if (flow != null)
                    {
                        UpdateRelationFields(flow);
                    }
                }
            };
        }

        public override RelationType GetLoopRelationType()
        {
            return RelationType.ConditionalLoopFlow;
        }

        public override void CustomValidate()
        {
            base.CustomValidate();
            
            // The count is checked only when base validation passed, so base messages are never
            // overwritten.
            if (!HasError)
            {
                string v = Fields[KeyLoopCount].Expression;
                System.ComponentModel.DataAnnotations.ValidationResult result = PropertyConfigUtil.ValidateNaturalNumberFillinValue(v, LabelLoopCount);
                if (result != null && result != System.ComponentModel.DataAnnotations.ValidationResult.Success)
                {
                    HasError = true;
                    ErrorMessages = new string[] { result.ErrorMessage };
                }
            }
        }

        public override void UpdateModelFields(RelationModel relation)
        {
            Assert.NotNull(relation, "LoopFlow");

            string loopCountModel = (string)(relation.Fields[KeyModel].Value);

            // A null or empty memento resets the count to 1 without parsing.
            if (string.IsNullOrEmpty(loopCountModel))
            {
                Fields[KeyLoopCount].Value = "1";
                return;
            }

            XDocument doc = null;
            using (TextReader reader = new StringReader(loopCountModel))
                doc = XDocument.Load(reader);

            // Value returns the CDATA text, so <![CDATA[5]]> reads back as 5.
            Fields[KeyLoopCount].Value = doc.Element("memento").Element("loopCount").Value;
        }

        /// <summary>
        /// 更新Relation
        /// 1.更新Relation的Model字段
        /// 2.更新Relation的Implementation字段，供Engine用
        /// 3.更新Relation的Arguments字段，供Engine用
        /// </summary>
        /// <param name="relation">待更新的Relation</param>
        public override void UpdateRelationFields(RelationModel relation)
        {
            Assert.NotNull(relation, "LoopFlow");
            string loopCount = ((Field<string>)Fields[KeyLoopCount]).TypedValue;

            // Must run before Compile, GetArgKeys and GetArgValues, which all read the map.
            SetupVariableNameMap();

            relation.Fields[KeyModel].Value = SerializeModel(relation, loopCount);
            relation.Fields[KeyImplementation].Value = Compile(loopCount);
            relation.Fields[KeyArgumentKey].Value = GetArgKeys();
            relation.Fields[KeyArgumentValue].Value = GetArgValues();
        }

		protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e)
		{
            if (e is IdentifiableNameChangeEventArgs)
            {
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
            }
        }

        private void ReplaceIdentifiableName(DataModel sender, IdentifiableNameChangeEventArgs e)
        {
            if (!CheckSameScriptNonEmptyIdentifiableNameChange(e))
            {
                return;
            }

            ComponentModel.ReplaceIdentifiableName(Fields[KeyLoopCount], e);
        }
        
	    private void SetupVariableNameMap()
        {
            this.variableNameMap.Clear();
            foreach (string v in ComponentModelUtil.GetIncludedVariableNames(Fields[KeyLoopCount].Expression))
            {
                // Each name comes from a NamingManager seeded with the argument names already in
                // the map, using "_" as the index start and nothing as the index end.
                NamingManager manager = new NamingManager(GetArgumentNames());
                manager.IndexStartStr = "_";
                manager.IndexEndStr = "";
                // Dictionary.Add throws if a variable name repeats.
                this.variableNameMap.Add(v, manager.NewName(VariableArgPrefix));

            }
        }

        private string[] GetArgumentNames()
        {
            List<string> v = new List<string>();
            foreach (string name in this.variableNameMap.Values)
            {
                v.Add(name);
            }
            return v.ToArray();
        }

        /// <summary>
        /// The loop goes on while target is below the parsed count. With count "3" and no variables
        /// this gives: return target.intValue() &lt; Integer.parseInt("3");
        /// </summary>
        private string Compile(string loopCount)
        {
            return "return target.intValue() < Integer.parseInt(" +
                GetVariableReplacementCode(loopCount) +
                ");";
        }

        /// <summary>
        /// Puts the value in a Java string literal, then chains one replaceAll per variable that
        /// swaps its ${key} text for the mapped argument's toString(). With n mapped to a1, the
        /// literal gets .replaceAll("\\$\\{n\\}", a1.toString()).
        /// </summary>
        private string GetVariableReplacementCode(string value)
        {
            StringBuilder code = new StringBuilder();
            code.Append("\"");
            code.Append(value);
            code.Append("\"");
            foreach (string key in this.variableNameMap.Keys)
            {
                code.Append(".replaceAll(");
                // The C# escapes emit \\$\\{key\\} into the Java literal, which Java reads as the
                // regex \$\{key\}, matching the plain text ${key}.
                code.Append("\"\\\\$\\\\{" + key + "\\\\}\"");
                code.Append(", ");
                code.Append(this.variableNameMap[key]);
                code.Append(".toString()");
                code.Append(")");
            }
            return code.ToString();
        }

        private string SerializeModel(RelationModel relation, string loopCount)
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            MemoryStream stream = new MemoryStream();
            // UTF8Encoding(false) keeps a byte-order mark out of the bytes. ToArray still works
            // after the using block closes the stream.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(new StreamWriter(stream, new UTF8Encoding(false)), settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("memento");
                writer.WriteStartElement("loopCount");
                // WriteCData throws if the count contains "]]>".
                writer.WriteCData(loopCount);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            byte[] data = stream.ToArray();
            return Encoding.UTF8.GetString(data, 0, data.Length);
        }

        /// <summary>
        /// These keys and GetArgValues' values line up by position: target first, then one entry
        /// per variable in map order.
        /// </summary>
        private List<string> GetArgKeys()
        {
            List<string> argKeys = new List<string>();
            argKeys.Add("target");
            foreach (string key in this.variableNameMap.Keys)
            {
                argKeys.Add(this.variableNameMap[key]);
            }
            return argKeys;
        }

        private List<string> GetArgValues()
        {
            List<String> argValues = new List<string>();
            // target is bound to Name + ":count", so a loop named loop1 gives loop1:count. Each
            // later value is the variable name for the key at the same position.
            argValues.Add(Name + ":count");
            foreach (string key in this.variableNameMap.Keys)
            {
                argValues.Add(key);
            }
            return argValues;
        }
    }
}
