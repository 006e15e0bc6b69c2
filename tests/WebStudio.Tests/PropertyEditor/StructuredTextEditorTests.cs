/*
 * Builds a small fixed-length structure by hand: a root, one group, one record and two fields. It
 * checks the derived start points and path, and the summary rows shown for the selected record. It
 * then checks that storing the tree as a TreeProperty and reopening it gives the same tree and the
 * same stored property. The second test checks StructuredTextUtil's move rules. The OperationMode
 * decides in which direction fields may move between the format tree and the structure, and groups
 * and records are limited in where they may sit relative to the root.
 */
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText;
using Xunit;

namespace WebStudio.Tests.PropertyEditor
{
    /// <summary>
    /// The structured-text editor's view model: the tree of groups, records and fields that the
    /// wizard builds, what it shows for the selection, how it is stored, and where nodes may move.
    /// </summary>
    public class StructuredTextEditorTests
    {
        private const StructuredTextType FixedLength = StructuredTextType.FixedLength;

        [Fact]
        public void RecordsAndFieldsAreLaidOutShownAndStoredAsTheirTree()
        {
            // The view model starts from an empty TreeProperty and supplies the root that the
            // nodes below are added to.
            var viewModel = new StructuredWriteViewModel(new TreeProperty("layout"), FixedLength);
            StructuredRoot root = viewModel.StructuredRoot;
            // Each node is created with its parent and then also added to that parent's children.
            var group = StructuredGroup.NewGroup(FixedLength, root);
            root.Add(group);
            var record = StructuredRecord.NewRecord(FixedLength, group, OperationMode.Write);
            group.Add(record);
            var id = StructuredField.NewField(FixedLength, record, OperationMode.Write);
            record.Add(id);
            var name = StructuredField.NewField(FixedLength, record, OperationMode.Write);
            record.Add(name);
            // The lengths are set after both fields were added; the start points still follow, id
            // taking 0 to 3 and name starting at 4.
            id.Length = 4;
            name.Length = 10;

            // A fixed-length field starts where the one before it ends.
            Assert.Equal(new[] { 0, 4 }, new[] { id.StartPoint, name.StartPoint });
            // The path joins the names from the group down with slashes; the root adds no segment.
            Assert.Equal("/" + group.Name + "/" + record.Name + "/" + name.Name, name.Path);

            // Selecting the record gives one FixedLengthFieldSummary per field, in field order,
            // each pointing back at its field node.
            viewModel.ResetSelectedNodeInfo(record);
            FixedLengthFieldSummary[] rows = viewModel.SelectedStructuredNode.AdditionalInfos.Cast<FixedLengthFieldSummary>().ToArray();
            Assert.Equal(new[] { id.Name, name.Name }, rows.Select(r => r.Name));
            Assert.Equal(new[] { 0, 4 }, rows.Select(r => r.StartPoint));
            Assert.Equal(new[] { 4, 10 }, rows.Select(r => r.Length));
            Assert.Same(name, rows[1].Node);

            // Storing and reopening keeps names, lengths and start points, and storing again gives
            // an equal TreeProperty.
            TreeProperty stored = viewModel.CreateTreeProperty();
            var reopened = new StructuredWriteViewModel(stored, FixedLength);
            var storedGroup = (StructuredGroup)reopened.StructuredRoot.Children.Single();
            var storedRecord = (StructuredRecord)storedGroup.Children.Single();
            StructuredField[] storedFields = storedRecord.Children.Cast<StructuredField>().ToArray();
            Assert.Equal(new[] { id.Name, name.Name }, storedFields.Select(f => f.Name));
            Assert.Equal(new[] { 4, 10 }, storedFields.Select(f => f.Length));
            Assert.Equal(new[] { 0, 4 }, storedFields.Select(f => f.StartPoint));
            Assert.Equal(stored, reopened.CreateTreeProperty());
        }

        [Fact]
        public void FieldsAreLinkedOnlyFromTheSideTheModeReadsAndNothingGoesBesideARoot()
        {
            var viewModel = new StructuredWriteViewModel(new TreeProperty("layout"), FixedLength);
            StructuredRoot root = viewModel.StructuredRoot;
            var group = StructuredGroup.NewGroup(FixedLength, root);
            root.Add(group);
            var record = StructuredRecord.NewRecord(FixedLength, group, OperationMode.Write);
            group.Add(record);
            var field = StructuredField.NewField(FixedLength, record, OperationMode.Write);
            record.Add(field);
            // A field of the format tree rather than the structure, marked by its TreeType.
            var formatField = new StructuredField(FixedLength) { TreeType = TreeType.Format };

            // Writing takes the format's fields into the structure; reading the other way round.
            Assert.True(StructuredTextUtil.CanMoveInto(formatField, record, OperationMode.Write));
            // In Write mode a structure field may not move into the format root; Read mode allows
            // exactly that and forbids the reverse.
            Assert.False(StructuredTextUtil.CanMoveInto(field, viewModel.FormatRoot, OperationMode.Write));
            Assert.True(StructuredTextUtil.CanMoveInto(field, viewModel.FormatRoot, OperationMode.Read));
            Assert.False(StructuredTextUtil.CanMoveInto(formatField, record, OperationMode.Read));

            // A record may sit in a group or right under the root, a group only under the root.
            Assert.True(StructuredTextUtil.CanMoveInto(record, root, OperationMode.Write));
            Assert.False(StructuredTextUtil.CanMoveInto(group, record, OperationMode.Write));
            // Nothing may be placed before or after the root itself.
            Assert.False(StructuredTextUtil.CanMoveBefore(group, root, OperationMode.Write));
            Assert.False(StructuredTextUtil.CanMoveAfter(record, root, OperationMode.Write));
        }
    }
}
