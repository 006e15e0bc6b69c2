/*
 * Checks two deploy wizard page view models. The service name page reports name errors through
 * ErrorsChanged and GetErrors, and the compare page keeps the selections of the local and server
 * script lists matched by name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;
using Xunit;

namespace WebStudio.Tests.DesignerProject
{
    /// <summary>
    /// The deploy wizard: the service name page and the page that compares the project's scripts
    /// with the service's.
    /// </summary>
    public class DeployTests
    {
        private static ScriptViewModel[] Scripts(params string[] names)
        {
            // Only the names vary between the scripts, while version and modified time are the
            // same for all.
            return names.Select(name => new ScriptViewModel(ScriptInfo.Create().Name(name).Version("1").Modified("0").Info)).ToArray();
        }

        [Fact]
        public void ATypedServiceNameIsKeptAndLetsTheWizardGoOn()
        {
            var viewModel = new DeployProjectPage_ServiceNameViewModel();
            var changed = new List<string>();
            // Records the property name of each ErrorsChanged raise, and even a valid name raises
            // the event once for Name.
            viewModel.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);

            viewModel.Name = "OrderService";

            Assert.Equal("OrderService", viewModel.Name);
            Assert.True(viewModel.IsNameValid);
            Assert.Empty(viewModel.GetErrors("Name").Cast<object>());
            Assert.Equal(new[] { "Name" }, changed);
        }

        [Fact]
        public void ABlankOrIllegalServiceNameIsAnErrorOfTheNameOnly()
        {
            var viewModel = new DeployProjectPage_ServiceNameViewModel();

            // A name of only spaces counts as blank and gives the required message. The error is
            // held under Name alone, so GetErrors("") stays empty.
            viewModel.Name = "  ";
            Assert.False(viewModel.IsNameValid);
            Assert.Equal(new object[] { ProjectStrings.ServiceNameRequiredErrorMessage }, viewModel.GetErrors("Name").Cast<object>());
            Assert.Empty(viewModel.GetErrors("").Cast<object>());

            // An illegal character gives a single error that is not the required message.
            viewModel.Name = "a/b";
            Assert.False(viewModel.IsNameValid);
            Assert.NotEqual(ProjectStrings.ServiceNameRequiredErrorMessage, viewModel.GetErrors("Name").Cast<string>().Single());

            viewModel.Name = "ab";
            Assert.True(viewModel.IsNameValid);
        }

        [Fact]
        public void SelectingAScriptOnOneSideSelectsTheSameNameOnTheOther()
        {
            var viewModel = new DeployProjectPage_CompareViewModel(null);
            viewModel.LocalScriptInfoViewModel.Scripts = Scripts("a", "b", "c");
            viewModel.ServerScriptInfoViewModel.Scripts = Scripts("b", "c");

            // Selecting local "c" at index 2 selects server "c" at index 1, and selecting server
            // "b" at index 0 then moves the local side to "b" at index 1.
            viewModel.LocalScriptInfoViewModel.Index = 2;
            Assert.Equal(1, viewModel.ServerScriptInfoViewModel.Index);

            viewModel.ServerScriptInfoViewModel.Index = 0;
            Assert.Equal(1, viewModel.LocalScriptInfoViewModel.Index);
            Assert.Equal("b", viewModel.LocalScriptInfoViewModel.Selected.Name);
        }

        [Fact]
        public void AScriptWithoutCounterpartClearsTheOtherSideAndClearingLeavesItAlone()
        {
            var viewModel = new DeployProjectPage_CompareViewModel(null);
            viewModel.LocalScriptInfoViewModel.Scripts = Scripts("a", "b");
            viewModel.ServerScriptInfoViewModel.Scripts = Scripts("b");

            viewModel.LocalScriptInfoViewModel.Index = 1;
            Assert.Equal(0, viewModel.ServerScriptInfoViewModel.Index);

            viewModel.LocalScriptInfoViewModel.Index = 0;
            // Local "a" has no server counterpart, so the server side drops to -1, meaning nothing
            // is selected.
            Assert.Equal(-1, viewModel.ServerScriptInfoViewModel.Index);

            viewModel.ServerScriptInfoViewModel.Index = 0;
            // Clearing the server selection leaves the local index at 1, which the server's index
            // 0 had set.
            viewModel.ServerScriptInfoViewModel.Index = -1;
            Assert.Equal(1, viewModel.LocalScriptInfoViewModel.Index);
        }
    }
}
