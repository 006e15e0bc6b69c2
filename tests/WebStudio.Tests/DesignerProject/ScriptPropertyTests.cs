/*
 * Drives the script property dialog's view model against a script built without the WPF runtime.
 * Each test makes a fresh script content, opens a dialog on its script model and looks up the
 * dialog's properties by name. It then either sets values and applies them, checking what lands on
 * the script and its variables, or checks the groups, tables and name validation the dialog
 * offers. The helpers keep no shared state, so no test depends on another.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Xunit;

namespace WebStudio.Tests.DesignerProject
{
    /// <summary>
    /// The script property dialog that the project explorer opens on a script.
    /// </summary>
    public class ScriptPropertyTests
    {
        /// <summary>
        /// A designer context with no services: its constructor builds the editor's clipboards,
        /// whose item type needs the WPF runtime, so here it is made without it.
        /// </summary>
        private static ScriptContent NewScript(bool parallelStreaming = false)
        {
            // GetUninitializedObject skips the constructor and every field initialiser, so only
            // the services field set by reflection on the next line holds a value; if that private
            // field were renamed, GetField would return null and SetValue would throw.
            var context = (DesignerContext)RuntimeHelpers.GetUninitializedObject(typeof(DesignerContext));
            typeof(DesignerContext).GetField("services", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, new ServiceContainer());
            // The name carries a folder part: the dialog shows only "main", yet applying leaves
            // the full "etl/main" on the model.
            var script = new ScriptModel(context) { Name = "etl/main" };
            ScriptContent content = script.NewScript();
            content.IsParallelStreaming = parallelStreaming;
            content.ContainerModelsLoaded = true;
            return content;
        }

        private static VariableModel AddVariable(ScriptContent content, string name, bool input, string testValue)
        {
            // OutputParam is always the negation of input, so each variable falls into exactly one
            // of the dialog's input and output tables.
            var variable = new VariableModel(content) { Name = name, InputParam = input, OutputParam = !input, InitialValue = "1", TestArgValue = testValue };
            content.Variables.Add(variable);
            return variable;
        }

        private static T Property<T>(ScriptPropertyConfigContext dialog, string name) where T : Property
        {
            // Single throws when no property or more than one property has the name, and the cast
            // throws when the property is of another kind, so a renamed or retyped property fails
            // at lookup rather than at an assertion.
            return (T)dialog.GetProperties().Single(p => p.Name == name);
        }

        [Fact]
        public void AppliedSettingsAreWrittenBackToTheScript()
        {
            ScriptContent content = NewScript();
            VariableModel count = AddVariable(content, "count", true, "");
            var dialog = new ScriptPropertyConfigContext(null, content.ScriptModel, false);
            Assert.Equal("main", dialog.Name);

            // Values are set as the editor's strings: "4" must come back as the integer 4 and
            // "True" as the boolean true.
            Property<SimpleProperty>(dialog, "transaction").Value = "4";
            Property<SimpleProperty>(dialog, "largeData").Value = "True";
            Property<SimpleProperty>(dialog, "testExecution").Value = "True";
            // Row 0 is the only input variable, "count", and "testVal" is the column that holds
            // its test value.
            Property<TableProperty>(dialog, "testExecutionArgs").SetValue("42", 0, "testVal");
            Property<SimpleProperty>(dialog, "comment").Value = "nightly load";
            bool applied = false;
            // The callback passed to Apply is expected to run, which the flag records.
            dialog.Apply(() => applied = true);

            Assert.True(applied);
            Assert.Equal("etl/main", content.ScriptModel.Name);
            Assert.Equal(4, content.TransactionAttribute);
            Assert.True(content.IsSupportsLargeData);
            Assert.True(content.HasTestArgumentValues);
            Assert.Equal("42", count.TestArgValue);
            Assert.Equal("nightly load", content.Comment);
        }

        [Fact]
        public void TheGroupsAndTransactionModesFollowTheKindOfScript()
        {
            var plain = new ScriptPropertyConfigContext(null, NewScript().ScriptModel, false);
            // Both the set and the order of groups are checked, and a plain script's transaction
            // mode starts as "2".
            Assert.Equal(new[] { "basic", "ioTable", "transaction", "largeData", "testExecution", "comment" }, plain.Groups.Select(g => g.Key));
            Assert.Equal("2", Property<SimpleProperty>(plain, "transaction").Value);

            // The third argument marks the script as standalone, which drops the transaction
            // group.
            var standalone = new ScriptPropertyConfigContext(null, NewScript().ScriptModel, true);
            Assert.DoesNotContain("transaction", standalone.Groups.Select(g => g.Key));

            // A parallel streaming script loses the large data group and starts with transaction
            // mode "3" instead of "2".
            var parallel = new ScriptPropertyConfigContext(null, NewScript(true).ScriptModel, false);
            Assert.DoesNotContain("largeData", parallel.Groups.Select(g => g.Key));
            Assert.Equal("3", Property<SimpleProperty>(parallel, "transaction").Value);
        }

        [Fact]
        public void AStandaloneScriptKeepsItsTransactionModeOnApply()
        {
            ScriptContent content = NewScript();
            // The mode is set before the dialog opens, and the standalone dialog has no
            // transaction property to overwrite it.
            content.TransactionAttribute = 4;
            var dialog = new ScriptPropertyConfigContext(null, content.ScriptModel, true);
            Property<SimpleProperty>(dialog, "comment").Value = "nightly load";
            dialog.Apply();

            Assert.Equal(4, content.TransactionAttribute);
            Assert.Equal("nightly load", content.Comment);
        }

        [Fact]
        public void OnlyInputVariablesTakeTestValuesAndEachGoesBackByName()
        {
            ScriptContent content = NewScript();
            // Added in the order out, second, first: the tables below follow this order rather
            // than sorting by name, and the output variable is absent from the test argument
            // table.
            VariableModel output = AddVariable(content, "out", false, "keep");
            VariableModel second = AddVariable(content, "second", true, "");
            VariableModel first = AddVariable(content, "first", true, "");
            var dialog = new ScriptPropertyConfigContext(null, content.ScriptModel, false);
            var args = Property<TableProperty>(dialog, "testExecutionArgs");

            Assert.Equal(new[] { "second", "first" }, args.GetColumnValues("varName"));
            Assert.Equal(new[] { "second", "first" }, Property<TableProperty>(dialog, "inputTable").GetColumnValues("varName"));
            Assert.Equal(new[] { "out" }, Property<TableProperty>(dialog, "outputTable").GetColumnValues("varName"));
            // Rows are filled out of order: row 1 is "first" and row 0 is "second", so "b" must
            // reach first and "a" second, matched by name rather than by position.
            args.SetValue("b", 1, "testVal");
            args.SetValue("a", 0, "testVal");
            dialog.Apply();

            Assert.Equal("a", second.TestArgValue);
            Assert.Equal("b", first.TestArgValue);
            Assert.Equal("keep", output.TestArgValue);
        }

        [Fact]
        public void AScriptNameMustBeGivenAndHoldNoPathSigns()
        {
            var dialog = new ScriptPropertyConfigContext(null, NewScript().ScriptModel, false);

            // A name of only whitespace counts as missing, "/" and "$" make it invalid, and a null
            // result means the name is accepted.
            Assert.Equal(ProjectStrings.ScriptNameRequiredErrorMessage, dialog.GetNameValidationResult(" ").ErrorMessage);
            Assert.Equal(ProjectStrings.ScriptNameInvalidErrorMessage, dialog.GetNameValidationResult("a/b").ErrorMessage);
            Assert.Equal(ProjectStrings.ScriptNameInvalidErrorMessage, dialog.GetNameValidationResult("a$").ErrorMessage);
            Assert.Null(dialog.GetNameValidationResult("main"));
        }
    }
}
