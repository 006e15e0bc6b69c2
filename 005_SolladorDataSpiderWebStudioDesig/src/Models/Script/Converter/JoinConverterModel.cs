/*
 * Models the join converter, which merges two upstream XML inputs, input_data_left and
 * input_data_right, into one main_data output. Each side keeps its own upstream component name and
 * its own parallel column name and type lists, refreshed when a data-flow relation is attached to
 * or detached from that side. Join keys pair a left column index with a right column index. The
 * output schema is built from source strings tagged JOIN_KEY, LEFT or RIGHT, which the static
 * Create methods resolve against both sides' column lists. Schema refreshes run in the
 * ApplyConfigAsync callback, or in PostProcessScriptLoading after a load.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter
{
    public class JoinConverterModel : ConverterComponentModel
    {
        #region * statics

        /// <summary>
        /// Keys into the inherited Fields collection for each property below; the getters cast the
        /// stored value to string or IList&lt;string&gt;.
        /// </summary>
        public static readonly string KeyLeftInput = "leftInput";

        public static readonly string KeyRightInput = "rightInput";

        public static readonly string KeyLeftColumnNames = "leftColumnNames";

        public static readonly string KeyLeftColumnTypes = "leftColumnTypes";

        public static readonly string KeyRightColumnNames = "rightColumnNames";

        public static readonly string KeyRightColumnTypes = "rightColumnTypes";

        public static readonly string KeyJoinType = "joinType";

        public static readonly string KeyJoinKeys = "joinKeys";

        #endregion

        public JoinConverterModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitializeIO();
        }

        /// <summary>
        /// Two XML input slots are added, one per side; the relation handlers match their keys
        /// against relation.ToName to tell the sides apart.
        /// </summary>
        private void InitializeIO()
        {
            var inputConstraint = new List<IOValueConstraint>(ComponentModelUtil.StandardInputConstraints);
            var outputConstraint = new List<IOValueConstraint>(ComponentModelUtil.StandardOutputConstraints);

            // You can't change input and output keys when you apply PropertyConfigurator in Adapter Designer.
            inputConstraint.Add(new IOValueConstraint("input_data_left", WebStudio.Models.IO.IoType.Xml));
            inputConstraint.Add(new IOValueConstraint("input_data_right", WebStudio.Models.IO.IoType.Xml));
            outputConstraint.Add(new IOValueConstraint("main_data", WebStudio.Models.IO.IoType.Xml));

            InputValueConstraints = inputConstraint.ToArray();
            OutputValueConstraints = outputConstraint.ToArray();
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.convert.join";
            }
        }

        public string LeftInput
        {
            get
            {
                return (string)Fields[KeyLeftInput].Value;
            }
            set
            {
                Fields[KeyLeftInput].Value = value;
            }
        }

        public string RightInput
        {
            get
            {
                return (string)Fields[KeyRightInput].Value;
            }
            set
            {
                Fields[KeyRightInput].Value = value;
            }
        }

        /// <summary>
        /// The left lists run in parallel: entry i of the names and types describes left column i.
        /// That index is used in LEFT: sources and before the slash in join keys; the right lists
        /// play the same role after the slash.
        /// </summary>
        public IList<string> LeftColumnNames
        {
            get
            {
                return (IList<string>)Fields[KeyLeftColumnNames].Value;
            }
            set
            {
                Fields[KeyLeftColumnNames].Value = value;
            }
        }

        public IList<string> LeftColumnTypes
        {
            get
            {
                return (IList<string>)Fields[KeyLeftColumnTypes].Value;
            }
            set
            {
                Fields[KeyLeftColumnTypes].Value = value;
            }
        }

        public IList<string> RightColumnNames
        {
            get
            {
                return (IList<string>)Fields[KeyRightColumnNames].Value;
            }
            set
            {
                Fields[KeyRightColumnNames].Value = value;
            }
        }

        public IList<string> RightColumnTypes
        {
            get
            {
                return (IList<string>)Fields[KeyRightColumnTypes].Value;
            }
            set
            {
                Fields[KeyRightColumnTypes].Value = value;
            }
        }

        public string JoinType
        {
            get
            {
                return (string)Fields[KeyJoinType].Value;
            }
            set
            {
                Fields[KeyJoinType].Value = value;
            }
        }

        /// <summary>
        /// Each entry is leftIndex/rightIndex, for example 0/1 pairs left column 0 with right
        /// column 1.
        /// </summary>
        public IList<string> JoinKeys
        {
            get
            {
                return (IList<string>)Fields[KeyJoinKeys].Value;
            }
            set
            {
                Fields[KeyJoinKeys].Value = value;
            }
        }

        /// <summary>
        /// Returns early while loading. For a DataFlow relation, the target slot name decides which
        /// side's input and columns are refreshed. The schema refresh is queued for every DataFlow
        /// relation, including one whose slot matches neither side.
        /// </summary>
        public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation)
        {
            if (Script.IsLoading)
            {
                return;
            }

            base.OnInputRelationAdded(parentScript, relation);

            if (relation.RelationType == RelationType.DataFlow)
            {
                var toName = relation.ToName;

                if ("input_data_left".Equals(toName))
                {
                    LeftInput = relation.FromModel.Name;

                    RefreshInputLeftColumnsByInput();
                }

                if ("input_data_right".Equals(toName))
                {
                    RightInput = relation.FromModel.Name;

                    RefreshInputRightColumnsByInput();
                }

                ConverterUtil.ApplyConfigAsync(this, e =>
                {
                    RefreshIO();
                });
            }
        }

        /// <summary>
        /// Mirrors OnInputRelationAdded: only the side named by the relation's target slot is
        /// cleared, so the other side's columns remain.
        /// </summary>
        public override void OnInputRelationRemoved(ScriptContent parentScript, RelationModel relation)
        {
            if (Script.IsLoading)
            {
                return;
            }

            base.OnInputRelationRemoved(parentScript, relation);

            if (relation.RelationType == RelationType.DataFlow)
            {
                var toName = relation.ToName;

                if ("input_data_left".Equals(toName))
                {
                    LeftInput = string.Empty;

                    RefreshInputLeftColumnsByInput();
                }

                if ("input_data_right".Equals(toName))
                {
                    RightInput = string.Empty;

                    RefreshInputRightColumnsByInput();
                }

                ConverterUtil.ApplyConfigAsync(this, e =>
                {
                    RefreshIO();
                });
            }
        }

        /// <summary>
        /// Fresh lists are assigned even without a schema, so an empty or unresolved left input
        /// leaves empty left columns rather than stale ones; RefreshInputRightColumnsByInput does
        /// the same for the right side.
        /// </summary>
        private void RefreshInputLeftColumnsByInput()
        {
            var inputColumnNames = new List<string>();
            var inputColumnTypes = new List<string>();

            var schema = GetOutputSchema(LeftInput);
            if (schema != null)
            {
                ConverterUtil.SetupColumnNamesAndColumnTypesBySchema(schema, ref inputColumnNames, ref inputColumnTypes);
            }

            LeftColumnNames = inputColumnNames;
            LeftColumnTypes = inputColumnTypes;
        }

        private void RefreshInputRightColumnsByInput()
        {
            var inputColumnNames = new List<string>();
            var inputColumnTypes = new List<string>();

            var schema = GetOutputSchema(RightInput);
            if (schema != null)
            {
                ConverterUtil.SetupColumnNamesAndColumnTypesBySchema(schema, ref inputColumnNames, ref inputColumnTypes);
            }

            RightColumnNames = inputColumnNames;
            RightColumnTypes = inputColumnTypes;
        }

        /// <summary>
        /// Skipped while the model has an error. Otherwise main_data is replaced by a constraint
        /// whose schema combines both sides, and it ends up last in the array.
        /// </summary>
        protected override void RefreshIOConstraints()
        {
            if (HasError)
            {
                return;
            }

            var constraints = OutputValueConstraints.ToList();

            // There is only one output constraint at the moment.
            var constraint = constraints.FirstOrDefault(c => c.Key == "main_data");
            if (constraint != null)
            {
                constraints.Remove(constraint);
                var sources = ManualOutputSetup ? OutputSources : CreateAllOutputSources();
                var columnNames = CreateOutputColumnNames(sources, LeftColumnNames, RightColumnNames);
                var columnTypes = CreateOutputColumnTypes(sources, LeftColumnTypes, RightColumnTypes);
                var schema = ConverterUtil.CreateOutputSchema(columnNames, columnTypes);
                constraints.Add(new IOValueConstraint("main_data", WebStudio.Models.IO.IoType.Xml)
                {
                    Schema = schema
                });
            }
            OutputValueConstraints = constraints.ToArray();
        }

        /// <summary>
        /// Join keys come first, then left columns not used as any key's left index, then right
        /// columns not used as any key's right index, so each key column appears once as a merged
        /// column. Example: 3 left and 2 right columns with JoinKeys [0/1] give [JOIN_KEY:0/1,
        /// LEFT:1, LEFT:2, RIGHT:0].
        /// </summary>
        private IList<string> CreateAllOutputSources()
        {
            var outputSources = new List<string>();

            outputSources.AddRange(JoinKeys.Select(joinKey => "JOIN_KEY:" + joinKey));

            for (int i = 0; i < LeftColumnNames.Count; i++)
            {
                var index = i.ToString();
                // The slash after the index stops index 1 from matching a key such as 10/0.
                if (!JoinKeys.Any(key => key.StartsWith(index + "/")))
                {
                    outputSources.Add("LEFT:" + index);
                }
            }

            for (int i = 0; i < RightColumnNames.Count; i++)
            {
                var index = i.ToString();
                // Likewise the leading slash stops index 1 from matching a key such as 0/11.
                if (!JoinKeys.Any(key => key.EndsWith("/" + index)))
                {
                    outputSources.Add("RIGHT:" + index);
                }
            }

            return outputSources;
        }

        /// <summary>
        /// Sources are tag:index. A JOIN_KEY source is named left=right, while LEFT and RIGHT
        /// sources copy the column name from that side. With left [id, name, age] and right [city,
        /// id], the sources [JOIN_KEY:0/1, LEFT:1, LEFT:2, RIGHT:0] give [id=id, name, age, city].
        /// </summary>
        public static IList<string> CreateOutputColumnNames(
            IList<string> outputSources,
            IList<string> leftColumnNames,
            IList<string> rightColumnNames)
        {
            var outputColumnNames = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                var outputSource = outputSources[i];

                // "leftright" or "join_key"
                var divided = outputSource.Split(':');
                var type = divided[0];
                var index = divided[1];

                if ("JOIN_KEY".Equals(type))
                {
                    var keys = index.Split('/');
                    var leftName = leftColumnNames[int.Parse(keys[0])];
                    var rightName = rightColumnNames[int.Parse(keys[1])];
                    outputColumnNames.Add(string.Format("{0}={1}", leftName, rightName));
                }
                else
                {
                    // Any tag other than LEFT reads from the right-side list.
                    var columnNames = "LEFT".Equals(type) ? leftColumnNames : rightColumnNames;
                    outputColumnNames.Add(columnNames[int.Parse(index)]);
                }
            }

            return outputColumnNames;
        }

        /// <summary>
        /// A JOIN_KEY column takes the type that JoinConverterUtil.DecideInclusiveType returns for
        /// the left and right column types; LEFT and RIGHT columns keep their own side's type.
        /// </summary>
        public static IList<string> CreateOutputColumnTypes(
            IList<string> outputSources,
            IList<string> leftColumnTypes,
            IList<string> rightColumnTypes)
        {
            var outputColumnTypes = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                var outputSource = outputSources[i];

                // "leftright" or "join_key"
                var divided = outputSource.Split(':');
                var type = divided[0];
                var index = divided[1];

                if ("JOIN_KEY".Equals(type))
                {
                    var keys = index.Split('/');

                    var leftColumnType = leftColumnTypes[int.Parse(keys[0])];
                    var rightColumnType = rightColumnTypes[int.Parse(keys[1])];
                    outputColumnTypes.Add(JoinConverterUtil.DecideInclusiveType(leftColumnType, rightColumnType));
                }
                else
                {
                    var columnTypes = "LEFT".Equals(type) ? leftColumnTypes : rightColumnTypes;
                    outputColumnTypes.Add(columnTypes[int.Parse(index)]);
                }
            }

            return outputColumnTypes;
        }
    }
}
