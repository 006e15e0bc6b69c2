/*
 * Checks display rows for the commit dialog, the team restore dialog and the debug pane. It covers
 * how the commit dialog names a script operation, how a version's comment and labels are shortened
 * and joined, and how a variable's value is converted, masked and reset.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Views.Debug;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Debug;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Xunit;

namespace WebStudio.Tests.DesignerProject
{
    /// <summary>
    /// The rows that the commit dialog, the team restore dialog and the debug pane show.
    /// </summary>
    public class ListTests
    {
        [Fact]
        public void TheCommitDialogNamesEachScriptsOperation()
        {
            // Each script operation maps to its own resource string.
            Assert.Equal(ProjectStrings.ProjectCommitDialogScriptOperationNew, new Script("a", ScriptOperation.NEW).Operation);
            Assert.Equal(ProjectStrings.ProjectCommitDialogScriptOperationUpdated, new Script("b", ScriptOperation.UPDATED).Operation);
            Assert.Equal(ProjectStrings.ProjectCommitDialogScriptOperationDeleted, new Script("c", ScriptOperation.DELETED).Operation);
        }

        [Fact]
        public void ATeamVersionShowsTheFirstLineOfItsCommentAndItsLabelsJoined()
        {
            var version = new DisplayProjectVersionInfo(new ProjectVersionInfo("3", DateTime.Now, "bob", "fix A\nfix B", new[] { "v1", "rc" }));
            // A comment of several lines shows only its first line followed by "...", and labels
            // are joined with "/", so no labels give an empty string.
            Assert.Equal("fix A...", version.Comment);
            Assert.Equal("v1/rc", version.Labels);

            var plain = new DisplayProjectVersionInfo(new ProjectVersionInfo("4", DateTime.Now, "bob", "one line", new string[0]));
            Assert.Equal("one line", plain.Comment);
            Assert.Equal("", plain.Labels);
        }

        [Fact]
        public void TheDebugPaneShowsDatesAsTextXmlAsAMarkAndGoesBackToTheInitialValue()
        {
            var date = new VariableInfo("1", "when", IoType.Date, "");
            date.Value = "1700000000000";
            // A Date variable turns Java milliseconds into text in local time with its offset, so
            // the pattern leaves the day, hour and minute open.
            Assert.Matches(@"^2023-11-1\dT\d\d:\d\d:20\.000[+-]\d{4}$", date.Value);
            date.Value = "soon";
            // Text that is not a number gives an empty value, while NullValueString is shown as
            // "null".
            Assert.Equal("", date.Value);
            date.Value = VariableInfo.NullValueString;
            Assert.Equal("null", date.Value);

            // An Xml variable shows a fixed mark instead of its content.
            Assert.Equal(DebugStrings.DebugInfoXmlVariableValue, new VariableInfo("2", "doc", IoType.Xml, "<a/>").Value);

            var text = new VariableInfo("3", "name", IoType.String, "start");
            text.Value = "changed";
            // Resetting brings back the value the variable was constructed with.
            text.ResetToInitialValue();
            Assert.Equal("start", text.Value);
        }
    }
}
