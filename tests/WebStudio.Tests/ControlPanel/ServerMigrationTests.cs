/*
 * Checks that the export wizard turns the checked items of its categories into export arguments,
 * and that ServerMigrationManager sends those arguments to the server as one export command. The
 * categories are built by hand, then checked and unchecked to set up a mixed and an empty
 * category. A fake StudioServer answers the export command, and the test reads back both the
 * returned path and the XML the client sent.
 */
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.ServerMigration;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.ControlPanel
{
    [Collection("StudioServer")]
    public class ServerMigrationTests : System.IDisposable
    {
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void TheCheckedItemsOfTheCategoriesAreWhatTheServerExports()
        {
            var users = new ExportCategory(CategoryId.User, "Users", "/user.png");
            users.Add(new SimpleItem("alice", "/user.png"));
            users.Add(new SimpleItem("bob", "/user.png"));
            var groups = new ExportCategory(CategoryId.Group, "Groups", "/group.png");
            groups.Add(new SimpleItem("dev", "/group.png"));
            var calendars = new ExportCategory(CategoryId.Calendar, "Calendars", "/calendar.png");
            calendars.Add(new DefaultItem("Plant", 0, "/calendar.png"));

            // One item left out makes its category mixed; a category unchecked leaves out all of it.
            users.ExportItems[1].IsChecked = false;
            // IsChecked is nullable; null marks a category with some items checked and some not.
            Assert.Null(users.IsChecked);
            groups.IsChecked = false;
            Assert.False(groups.ExportItems[0].IsChecked);

            // Only checked item names are collected per category. Triggers stay empty because no
            // trigger category is passed.
            ExportArgs args = ExportWizardViewModel.CreateExportArgs(new[] { users, groups, calendars }, TriggerStatusOption.Disable, true);
            Assert.Equal(new[] { "alice" }, args.Users);
            Assert.Empty(args.Groups);
            Assert.Equal(new[] { "Plant" }, args.Calendars);
            Assert.Empty(args.Triggers);

            // Export relies on StudioContext.Current, so the login must be set before the call.
            StudioContext.Current = server.Login();
            server.Answer("serverMigrationManager/export", c => "<serverTmpPath>/tmp/export.zip</serverTmpPath><messages><message>done</message></messages><errors/>");
            // Await waits for the callback, which receives the path the server put in
            // serverTmpPath.
            string path = StudioServer.Await<string>(done => ServerMigrationManager.Instance.Export(args, (p, messages) => done(p)));
            Assert.Equal("/tmp/export.zip", path);
            XElement export = server.Commands("serverMigrationManager/export").Single();
            Assert.Equal(new[] { "alice" }, export.Elements("user").Select(e => e.Value));
            Assert.Empty(export.Elements("group"));
            Assert.Equal(new[] { "Plant" }, export.Elements("calendar").Select(e => e.Value));
            // The trigger option goes out as its upper-case name, and the flag goes out as "True".
            Assert.Equal("DISABLE", export.Element("triggerStatusOption").Value);
            Assert.Equal("True", export.Element("exportsLatestProject").Value);
        }
    }
}
