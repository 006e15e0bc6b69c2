/*
 * Tests the file-system models. FilePath normalizes absolute paths, walks parents up to the root
 * and decides text files and valid file names by name. EntryUtil and the entries' own ordering
 * tell the root, drives and other entries apart. The aliases point Directory and File at the model
 * classes.
 */
using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Xunit;
using Directory = Sollador.DataSpider.WebStudio.Models.FileSystem.Directory;
using File = Sollador.DataSpider.WebStudio.Models.FileSystem.File;

namespace WebStudio.Tests.Models
{
    public class FileSystemTests
    {
        [Fact]
        public void PathsAreNormalizedAndWalkUpToTheRoot()
        {
            // The doubled slash collapses, the dot is dropped and in/.. cancels out, leaving
            // /data/out/report.CSV.
            var path = new FilePath("//data/./in/../out/report.CSV");

            Assert.Equal("/data/out/report.CSV", path.AbsolutePath);
            Assert.Equal("report.CSV", path.Name);
            Assert.Equal("/data/out", path.ParentAbsolutePath);
            // Three steps up go /data/out, /data, then the root.
            Assert.Equal("/", path.ParentFilePath.ParentFilePath.ParentFilePath.AbsolutePath);
            // The root has no parent, so a fourth step gives null.
            Assert.Null(path.ParentFilePath.ParentFilePath.ParentFilePath.ParentFilePath);
            // A .. at the root stays at the root.
            Assert.Equal("/a", new FilePath("/../a").AbsolutePath);
            Assert.Equal("/", new FilePath("").Name);
            // A path without a leading slash is refused.
            Assert.Throws<ArgumentException>(() => new FilePath("data/x"));
        }

        [Fact]
        public void TextFilesAndFileNamesFollowTheRules()
        {
            // The uppercase extension still counts as text.
            Assert.True(FilePath.IsText("/data/out/report.CSV"));
            // A dot in a directory name does not make the file name an extension.
            Assert.False(FilePath.IsText("/a.d/file"));
            Assert.False(FilePath.IsText("/data/image.png"));
            Assert.True(FilePath.TryValidateFileName("report 2024.txt"));
            // A colon is not allowed in a file name; ValidateFileName throws where
            // TryValidateFileName returns false.
            Assert.False(FilePath.TryValidateFileName("a:b"));
            Assert.Throws<ArgumentException>(() => FilePath.ValidateFileName("what?"));
        }

        [Fact]
        public void EntriesKnowRootDrivesAndTextAndSortDirectoriesFirst()
        {
            var root = new Directory("/") { EntryInfo = new EntryInfo("/") };
            var drive = new Directory("C:") { EntryInfo = new EntryInfo("/C:") };
            var nested = new Directory("D:") { EntryInfo = new EntryInfo("/x/D:") };
            var log = new File("a.log") { EntryInfo = new EntryInfo("/x/a.log") };
            var folder = new Directory("z") { EntryInfo = new EntryInfo("/x/z") };

            Assert.True(EntryUtil.IsRootDirectory(root));
            Assert.False(EntryUtil.IsRootDirectory(drive));
            Assert.True(EntryUtil.IsDrive(drive));
            // A drive-named directory counts as a drive only directly under the root.
            Assert.False(EntryUtil.IsDrive(nested));
            Assert.True(log.IsText());
            Assert.False(folder.IsText());
            // Entries sort by their own comparison: the drive first, then the directory, then the
            // file.
            Entry[] sorted = new Entry[] { log, folder, drive }.OrderBy(e => e).ToArray();
            Assert.Equal(new[] { "C:", "z", "a.log" }, sorted.Select(e => e.Name));
        }
    }
}
