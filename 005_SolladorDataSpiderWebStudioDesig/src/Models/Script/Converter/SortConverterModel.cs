/*
 * Models the sort converter, which has one XML main_data input and one XML main_data output. It
 * records the upstream component's name and that component's parallel column name and type lists
 * when a data-flow relation is attached or detached. It rebuilds the output schema in the
 * ApplyConfigAsync callback, or after a load. The output columns are a selection of input columns
 * by index, so the schema depends on the input columns and the chosen output sources.
 */
using Sollador.DataSpider.Framework.DataObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter
{
    public class SortConverterModel : ConverterComponentModel
    {
        #region * static

        /// <summary>
        /// Keys into the inherited Fields collection under which each property below stores its
        /// value.
        /// </summary>
        public static readonly string KeyInput = "input";

        public static readonly string KeyInputColumnNames = "inputColumnNames";

        public static readonly string KeyInputColumnTypes = "inputColumnTypes";

        public static readonly string KeyKeepOrder = "keepOrder";

        public static readonly string KeySortKeys = "sortKeys";

        #endregion

        public SortConverterModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitializeIO();
        }

        /// <summary>
        /// Adds one XML main_data slot to copies of the standard input and output constraints,
        /// leaving the shared standard collections unchanged.
        /// </summary>
        private void InitializeIO()
        {
            var inputConstraint = new List<IOValueConstraint>(ComponentModelUtil.StandardInputConstraints);
            var outputConstraint = new List<IOValueConstraint>(ComponentModelUtil.StandardOutputConstraints);

            // You can't change input and output keys when you apply PropertyConfigurator in Adapter Designer.
            inputConstraint.Add(new IOValueConstraint("main_data", WebStudio.Models.IO.IoType.Xml));
            outputConstraint.Add(new IOValueConstraint("main_data", WebStudio.Models.IO.IoType.Xml));

            InputValueConstraints = inputConstraint.ToArray();
            OutputValueConstraints = outputConstraint.ToArray();
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.convert.sort";
            }
        }

        public string Input
        {
            get
            {
                return (string)Fields[KeyInput].Value;
            }
            set
            {
                Fields[KeyInput].Value = value;
            }
        }

        /// <summary>
        /// Parallel with InputColumnTypes: entry i of each list describes upstream column i.
        /// </summary>
        public IList<string> InputColumnNames
        {
            get
            {
                return (IList<string>)Fields[KeyInputColumnNames].Value;
            }
            set
            {
                Fields[KeyInputColumnNames].Value = value;
            }
        }

        public IList<string> InputColumnTypes
        {
            get
            {
                return (IList<string>)Fields[KeyInputColumnTypes].Value;
            }
            set
            {
                Fields[KeyInputColumnTypes].Value = value;
            }
        }

        /// <summary>
        /// Read with a direct cast of the stored value, so the field must hold a boxed bool.
        /// </summary>
        public bool KeepOrder
        {
            get
            {
                return (bool)Fields[KeyKeepOrder].Value;
            }
            set
            {
                Fields[KeyKeepOrder].Value = value;
            }
        }

        public IList<string> SortKeys
        {
            get
            {
                return (IList<string>)Fields[KeySortKeys].Value;
            }
            set
            {
                Fields[KeySortKeys].Value = value;
            }
        }

        /// <summary>
        /// Returns early while loading; PostProcessScriptLoading rebuilds the schema instead. The
        /// column lists are updated before the schema refresh is queued, so the refresh sees the
        /// new upstream columns.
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
                Input = relation.FromModel.Name;

                RefreshInputColumnsByInput();

                ConverterUtil.ApplyConfigAsync(this, e =>
                {
                    RefreshIO();
                });
            }
        }

        public override void OnInputRelationRemoved(ScriptContent parentScript, RelationModel relation)
        {
            if (Script.IsLoading)
            {
                return;
            }

            base.OnInputRelationRemoved(parentScript, relation);

            if (relation.RelationType == RelationType.DataFlow)
            {
                // The column lists are then rebuilt for an empty upstream name.
                Input = string.Empty;

                RefreshInputColumnsByInput();

                ConverterUtil.ApplyConfigAsync(this, e =>
                {
                    RefreshIO();
                });
            }
        }

        /// <summary>
        /// Assigns fresh lists, empty when GetOutputSchema finds no schema, so columns from the
        /// previous input do not remain.
        /// </summary>
        private void RefreshInputColumnsByInput()
        {
            var inputColumnNames = new List<string>();
            var inputColumnTypes = new List<string>();

            var schema = GetOutputSchema(Input);
            if (schema != null)
            {
                ConverterUtil.SetupColumnNamesAndColumnTypesBySchema(schema, ref inputColumnNames, ref inputColumnTypes);
            }

            InputColumnNames = inputColumnNames;
            InputColumnTypes = inputColumnTypes;
        }

        /// <summary>
        /// Skipped while the model has an error. Otherwise main_data is replaced by a constraint
        /// with the rebuilt schema, placed last in the array.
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
                var columnNames = CreateOutputColumnNames(sources, InputColumnNames);
                var columnTypes = CreateOutputColumnTypes(sources, InputColumnTypes);
                var schema = ConverterUtil.CreateOutputSchema(columnNames, columnTypes);
                constraints.Add(new IOValueConstraint("main_data", WebStudio.Models.IO.IoType.Xml)
                {
                    Schema = schema
                });
            }
            OutputValueConstraints = constraints.ToArray();
        }

        /// <summary>
        /// Every input column index as a string, in order; for example, three columns give [0, 1,
        /// 2], so the output mirrors the input.
        /// </summary>
        private IList<string> CreateAllOutputSources()
        {
            return InputColumnNames.Select((t, i) => i.ToString()).ToList();
        }

        /// <summary>
        /// Each source is a bare column index. With input names [id, name, age] and sources [2, 0],
        /// the output names are [age, id].
        /// </summary>
        public static IList<string> CreateOutputColumnNames(
            IList<string> outputSources,
            IList<string> inputColumnNames)
        {
            var outputColumnNames = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                outputColumnNames.Add(inputColumnNames[int.Parse(outputSources[i])]);
            }

            return outputColumnNames;
        }

        /// <summary>
        /// Indexes the same way as CreateOutputColumnNames, so names and types stay aligned; the
        /// types are copied unchanged.
        /// </summary>
        public static IList<string> CreateOutputColumnTypes(
            IList<string> outputSources,
            IList<string> inputColumnTypes)
        {
            var outputColumnTypes = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                outputColumnTypes.Add(inputColumnTypes[int.Parse(outputSources[i])]);
            }

            return outputColumnTypes;
        }
    }
}
