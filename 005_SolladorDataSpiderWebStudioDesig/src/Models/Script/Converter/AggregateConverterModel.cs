/*
 * Models the aggregate converter in the designer. It keeps the upstream component's name, that
 * component's column names and types, the aggregate keys and the targets in its Fields, and
 * derives the XML schema of its main_data output from them. When a data-flow relation is attached
 * or detached, it records or clears the upstream name and rereads the upstream schema into the
 * column lists. It then rebuilds the output constraints in the callback given to
 * ConverterUtil.ApplyConfigAsync. Output columns are described by source strings of the form
 * index.suffix, which the static CreateOutputColumnNames and CreateOutputColumnTypes resolve
 * against the input column lists.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter
{
    public class AggregateConverterModel : ConverterComponentModel
    {
        #region * statics

        /// <summary>
        /// Keys into the inherited Fields collection under which each property below stores its
        /// value; the getters cast the stored value to string or IList&lt;string&gt;, so a value of
        /// another type under these keys fails at the cast.
        /// </summary>
        public static readonly string KeyInput = "input";

        public static readonly string KeyInputColumnNames = "inputColumnNames";

        public static readonly string KeyInputColumnTypes = "inputColumnTypes";

        public static readonly string KeyAggrKeys = "aggrKeys";

        public static readonly string KeyTargets = "targets";

        #endregion

        public AggregateConverterModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitializeIO();
        }

        /// <summary>
        /// Works on copies of the standard input and output constraints, so adding the XML
        /// main_data slot on each side leaves the shared standard collections unchanged.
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
                return "adapter.convert.aggregate";
            }
        }

        /// <summary>
        /// Name of the upstream component feeding main_data, taken from the relation's source model
        /// and looked up by name in GetOutputSchema; set to an empty string when the relation is
        /// removed.
        /// </summary>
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
        /// Parallel with InputColumnTypes: entry i of both lists describes upstream column i, and
        /// output sources refer to columns by that index.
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
        /// Each entry is parsed as an input column index when output sources are built and
        /// resolved.
        /// </summary>
        public IList<string> AggrKeys
        {
            get
            {
                return (IList<string>)Fields[KeyAggrKeys].Value;
            }
            set
            {
                Fields[KeyAggrKeys].Value = value;
            }
        }

        /// <summary>
        /// Entries use '/' between input index and operator, for example 1/SUM, and are rewritten
        /// to 1.SUM when the output sources are built.
        /// </summary>
        public IList<string> Targets
        {
            get
            {
                return (IList<string>)Fields[KeyTargets].Value;
            }
            set
            {
                Fields[KeyTargets].Value = value;
            }
        }

        /// <summary>
        /// Returns early while the script is loading, keeping the stored column lists;
        /// PostProcessScriptLoading rebuilds the schema after the load. Only DataFlow relations
        /// change the input.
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

                // The column lists are updated before the schema refresh is queued, so the refresh
                // sees the new upstream columns.
                RefreshInputColumnsByInput();

                // The schema rebuild is deferred to the callback handed to ApplyConfigAsync rather
                // than run directly here.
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
        /// Always assigns fresh lists. When no schema is found, both lists become empty instead of
        /// keeping the previous source's columns.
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
        /// Does nothing while the model reports an error, leaving the last output constraints in
        /// place. Otherwise it swaps the main_data constraint for a new one carrying a schema built
        /// from the selected output sources. Other constraints keep their order, and main_data ends
        /// up last.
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
                // With manual setup the user-chosen OutputSources are used; otherwise every
                // aggregate key, every target and the count are emitted.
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
        /// Example: AggrKeys [0] and Targets [2/SUM] give the sources [0., 2.SUM, .COUNT]; the
        /// empty suffix or empty index in these strings selects the cases in the Create methods.
        /// </summary>
        private IList<string> CreateAllOutputSources()
        {
            var outputSources = new List<string>();

            outputSources.AddRange(AggrKeys.Select(aggrKey => aggrKey + '.'));

            outputSources.AddRange(Targets.Select(target => target.Replace('/', '.')));

            // count(/)
            outputSources.Add(".COUNT");

            return outputSources;
        }

        /// <summary>
        /// Each source is index.suffix. An empty suffix copies the input column name, a non-empty
        /// suffix is appended after a dot, and an empty index uses the suffix alone. With input
        /// names [dept, name, salary], the sources [0., 2.SUM, .COUNT] give [dept, salary.SUM,
        /// COUNT].
        /// </summary>
        public static IList<string> CreateOutputColumnNames(
            IList<string> outputSources,
            IList<string> inputColumnNames)
        {
            var outputColumnNames = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                var outputSource = outputSources[i];

                // inputindex.outputname
                var divided = outputSource.Split('.');
                var inputIndex = divided[0];
                var outputName = divided[1];

                string columnName;
                if (!string.IsNullOrEmpty(inputIndex))
                {
                    columnName = inputColumnNames[int.Parse(inputIndex)];
                    if (!string.IsNullOrEmpty(outputName))
                    {
                        columnName = string.Format("{0}.{1}", columnName, outputName);
                    }
                }
                else
                {
                    columnName = outputName;
                }

                outputColumnNames.Add(columnName);
            }

            return outputColumnNames;
        }

        /// <summary>
        /// Uses the same source format. An empty operator keeps the input column's type. A named
        /// operator looks up its function through AggregateConverterUtil.GetFunction and takes that
        /// function's output type for the input type. An empty index involves no input column, so
        /// the function is given the type string TableDataTypeUtil returns for -1.
        /// </summary>
        public static IList<string> CreateOutputColumnTypes(
            IList<string> outputSources,
            IList<string> inputColumnTypes)
        {
            var outputColumnTypes = new List<string>();

            for (int i = 0, length = outputSources.Count; i < length; i++)
            {
                var outputSource = outputSources[i];

                // inputindex.operator
                var divided = outputSource.Split('.');
                var inputIndex = divided[0];
                var operation = divided[1];

                string columnType;
                if (!string.IsNullOrEmpty(inputIndex))
                {
                    var inputColumnType = inputColumnTypes[int.Parse(inputIndex)];

                    if (!string.IsNullOrEmpty(operation))
                    {
                        var function = AggregateConverterUtil.GetFunction(operation);
                        columnType = function.GetOutputType(inputColumnType);
                    }
                    else
                    {
                        columnType = inputColumnType;
                    }
                }
                else
                {
                    var function = AggregateConverterUtil.GetFunction(operation);
                    columnType = function.GetOutputType(TableDataTypeUtil.ToString(-1));
                }
                outputColumnTypes.Add(columnType);
            }

            return outputColumnTypes;
        }
    }
}
