/*
 * Checks the My Projects view: pasting copies of a project under new names, deleting by
 * permission, and a version's tag edit state. The test server lists three projects, answers a copy
 * with a new project under alice's home and a removal by echoing the path; Project writes each
 * list entry.
 */
using System;
using System.Linq;
using System.Threading;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Tag;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.MyApps
{
    [Collection("StudioServer")]
    public class ProjectsTests
    {
        [Fact]
        public void MyProjectsPastesCopiesUnderNewNamesAndDeletesOnlyWhatTheUserMay()
        {
            using (var server = new StudioServer())
            {
                // sales is alice's and both on the server and local, hr is bob's on the server
                // only, draft is bob's and local only.
                server.Answer("projectManager/getProjectList", c =>
                    Project("/home/alice/sales", "sales", "alice", true, true) + Project("/home/bob/hr", "hr", "bob", true, false)
                    + Project("/local/draft", "draft", "bob", false, true));
                server.Answer("projectManager/copyProject", c =>
                    Project("/home/alice/" + (string)c.Element("newName"), (string)c.Element("newName"), "alice", true, false));
                server.Answer("projectManager/removeProject", c =>
                    "<removed repositoryPath='" + (string)c.Element("repositoryPath") + "'/>");
                server.Answer("projectManager/removeLocalOnlyProject", c =>
                    "<removed repositoryPath='" + (string)c.Element("repositoryPath") + "'/>");
                StudioContext context = server.Login();
                var projects = new MyProjectsViewModel(context, context.LoginUser);
                Assert.Equal(3, projects.ProjectList.Projects.Count);
                ProjectItem draft = projects.ProjectList.Search("/local/draft");
                Assert.True(draft.IsLocalOnlyProject);

                ProjectItem sales = projects.ProjectList.Search("/home/alice/sales");
                // The same project twice, to check that each pasted copy gets its own new name.
                projects.IntoClipboard(new[] { sales, sales });
                var pasted = new ManualResetEventSlim(false);
                // Paste is off while copies run; the handler waits for it to come back on, which
                // marks the end of the paste.
                projects.IsPasteEnabledChanged += (s, e) => { if (projects.IsPasteEnabled) pasted.Set(); };
                projects.Copy();
                Assert.False(projects.IsPasteEnabled);
                // Copies and removals go out in parallel, past the command queue.
                Assert.True(pasted.Wait(20000));
                // Two copies, two different names, neither of them the original sales; the list
                // grows from 3 to 5.
                string[] names = server.Commands("projectManager/copyProject").Select(c => (string)c.Element("newName")).ToArray();
                Assert.Equal(2, names.Distinct().Count());
                Assert.DoesNotContain("sales", names);
                Assert.Equal(5, projects.ProjectList.Projects.Count);
                Assert.True(projects.IsPasteEnabled);

                ProjectItem refused = null;
                projects.DeleteNotPermitted += (s, e) => refused = e.Project;
                ProjectItem hr = projects.ProjectList.Search("/home/bob/hr");
                projects.Delete(new[] { hr, sales, draft });
                // The count is polled, since the removals do not go through the queue that Drain
                // waits on; 5 less sales and draft leaves 3.
                Assert.True(SpinWait.SpinUntil(() => projects.ProjectList.Projects.Count == 3, 20000));
                // Bob's server project is refused to alice; her own and a local-only one go.
                Assert.Same(hr, refused);
                // sales goes by removeProject with its path, draft by removeLocalOnlyProject.
                Assert.Equal("/home/alice/sales", (string)server.Commands("projectManager/removeProject").Single().Element("repositoryPath"));
                Assert.Single(server.Commands("projectManager/removeLocalOnlyProject"));
                Assert.Equal(3, projects.ProjectList.Projects.Count);
                Assert.NotNull(projects.ProjectList.Search("/home/bob/hr"));
            }
        }

        [Fact]
        public void AVersionsTagCountsAsChangedOnlyWhileItDiffersFromItsLabel()
        {
            // The one tag, v1.2, becomes the starting Tag.
            var version = new VersionViewModel(new ProjectVersionInfo("3", new DateTime(2024, 1, 1), "alice", "fix", new[] { "v1.2" }));
            int changes = 0;
            version.TagChanged += (s, e) => changes++;

            Assert.Equal("v1.2", version.Tag);
            Assert.False(version.HasChange);
            // HasChange compares against the label, so setting it back clears it; the two sets
            // raise TagChanged twice.
            version.Tag = "v1.3";
            Assert.True(version.HasChange);
            version.Tag = "v1.2";
            Assert.False(version.HasChange);
            Assert.Equal(2, changes);
            // No tags give an empty Tag.
            Assert.Equal("", new VersionViewModel(new ProjectVersionInfo("1", DateTime.Now, "bob", "", new string[0])).Tag);
        }

        private static string Project(string path, string name, string owner, bool onServer, bool local)
        {
            // onServer and local become the hasServerProject and hasLocalProject flags; the times
            // and version are fixed.
            return string.Format("<project repositoryPath='{0}' name='{1}' owner='{2}' created='1700000000000' modified='1700000000000'"
                + " isShared='false' description='' version='1' hasServerProject='{3}' hasLocalProject='{4}'/>",
                path, name, owner, onServer ? "true" : "false", local ? "true" : "false");
        }
    }
}
