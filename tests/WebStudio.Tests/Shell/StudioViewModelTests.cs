/*
 * Checks StudioViewModel after a real login on the MainThread: the start page's recent-project
 * list is cut to the designer setting's history size, and switching the start page toggles the tab
 * flag with change notices. Dispose drains the command queue before the thread and the server
 * stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Views;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Shell
{
    /// <summary>
    /// The studio's view model: its start page lists the recently used projects (the server's
    /// list, as many as the designer settings keep) and the studio shows either the start page or
    /// the tabs.
    /// </summary>
    [Collection("StudioServer")]
    public class StudioViewModelTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();
        private readonly MainThread mainThread = new MainThread();

        public void Dispose()
        {
            mainThread.Drain();
            mainThread.Dispose();
            server.Dispose();
        }

        [Fact]
        public void TheStartPageListsTheRecentProjectsUpToTheHistorySize()
        {
            // Three paths in server order; with a history size of 2 only the first two are kept.
            server.Answer("projectManager/getRecentProjects", c =>
                "<repositoryPath>/home/alice/a.xml</repositoryPath><repositoryPath>/home/alice/b.xml</repositoryPath><repositoryPath>/shared/c.xml</repositoryPath>");
            StudioContext context = mainThread.Login();
            var model = new StudioViewModel(context);
            // Set after the model is built, yet the load below honours it, so the size is read
            // when Load runs.
            DesignerConfigManager.Instance.ConfigModel.ProjectHistorySize = 2;

            mainThread.Await<bool>(done => model.StartPageViewModel.Load(() => done(true)));
            Assert.Equal(new[] { "/home/alice/a.xml", "/home/alice/b.xml" }, model.StartPageViewModel.Projects.Select(p => p.RepositoryPath));
            // RepositoryName is the last path part: /home/alice/a.xml gives a.xml.
            Assert.Equal("a.xml", model.StartPageViewModel.Projects[0].RepositoryName);

            // A new load replaces the list; a history size of 0 keeps none.
            DesignerConfigManager.Instance.ConfigModel.ProjectHistorySize = 0;
            mainThread.Await<bool>(done => model.StartPageViewModel.Load(() => done(true)));
            Assert.Empty(model.StartPageViewModel.Projects);
        }

        [Fact]
        public void ShowingTheStartPageHidesTheTabsAndTellsTheView()
        {
            var model = new StudioViewModel(mainThread.Login());
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            model.StartPageViewModel.IsStartPageShowing = true;
            Assert.True(model.IsStartPageShowing);
            Assert.False(model.IsTabShowing);
            // One change raises exactly two notices, the start page flag first and then the tab
            // flag.
            Assert.Equal(new[] { "IsStartPageShowing", "IsTabShowing" }, changed);

            model.StartPageViewModel.IsStartPageShowing = false;
            // The two flags stay opposite in both directions.
            Assert.True(model.IsTabShowing);
        }
    }
}
