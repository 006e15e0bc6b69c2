/*
 * Checks the file property view model built from a file system entry: name and parent path from
 * the entry's path, size and times, an icon chosen by entry kind, and permission rows taken from
 * the Unix-style mode. Edits to a permission or the group mark the model changed only while they
 * differ from the entry.
 */
using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Xunit;
using Directory = Sollador.DataSpider.WebStudio.Models.FileSystem.Directory;
using File = Sollador.DataSpider.WebStudio.Models.FileSystem.File;

namespace WebStudio.Tests.MyApps
{
    public class ExplorerTests
    {
        private static EntryInfo Info(string path, int mode)
        {
            // The two stamps differ by 360000, which the test below reads as six minutes.
            return EntryInfo.Create(path).Size(2048).Created(1700000000000).Modified(1700000360000)
                .Mode(mode).Owner("alice").Group("dev").ToEntryInfo();
        }

        [Fact]
        public void FilePropertiesShowAnEntrysPermissionsAndNoticeEdits()
        {
            var entry = new File("report.csv") { EntryInfo = Info("/data/out/report.csv", Convert.ToInt32("0754", 8)) };
            var file = new FileInfoModel(entry, null);

            Assert.Equal("report.csv", file.Name);
            Assert.Equal("/data/out", file.ParentPath);
            Assert.Equal(2048, file.Size);
            Assert.Equal(TimeSpan.FromMinutes(6), file.Modified - file.Created);
            Assert.Equal("/WebStudio.Studio;component/Images/File.png", file.ImageUri);
            // Mode 0754 splits into owner rwx, group r-x and others r--, one row each.
            Assert.Equal(new[] { "111", "101", "100" },
                file.Permissions.Select(p => (p.CanRead ? "1" : "0") + (p.CanWrite ? "1" : "0") + (p.CanExecute ? "1" : "0")));
            Assert.Equal(Convert.ToInt32("0754", 8), file.Mode);
            Assert.False(file.HasChanged);

            // Others gain write, so the last octal digit goes from 4 to 6, giving 0756.
            file.Permissions[2].CanWrite = true;
            Assert.True(file.HasChanged);
            Assert.Equal(Convert.ToInt32("0756", 8), file.Mode);
            file.Permissions[2].CanWrite = false;
            Assert.False(file.HasChanged);
            file.Group = "ops";
            Assert.True(file.HasChanged);
            file.Group = "dev";
            Assert.False(file.HasChanged);
        }

        [Fact]
        public void ADirectoryGetsTheDirectoryIconUnlessOneIsGiven()
        {
            var folder = new Directory("out") { EntryInfo = Info("/data/out", Convert.ToInt32("0700", 8)) };

            // An empty string gets the directory image, as null got the file image above; a given
            // path is used as is.
            Assert.Equal("/WebStudio.Studio;component/Images/Directory.png", new FileInfoModel(folder, "").ImageUri);
            Assert.Equal("/icons/x.png", new FileInfoModel(folder, "/icons/x.png").ImageUri);
            // With 0700, only the owner row can execute.
            Assert.Equal(new[] { true, false, false }, new FileInfoModel(folder, null).Permissions.Select(p => p.CanExecute));
        }
    }
}
