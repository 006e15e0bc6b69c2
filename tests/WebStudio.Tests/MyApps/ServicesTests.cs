/*
 * Exercises the services screen's view models against a StudioServer stub. Each test registers
 * canned XML answers for server commands, builds a view model from a login, and calls Drain before
 * asserting on what was sent and shown. The first test checks that the service list is ordered by
 * name, and that an invalid rename throws without sending anything. It also checks that rename,
 * delete and clone go to the server and reshape the list. The second test checks the script tab's
 * request, its list and its index-driven selection.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.MyApps
{
    [Collection("StudioServer")]
    public class ServicesTests
    {
        [Fact]
        public void MyServicesRenamesDeletesAndClonesThroughTheServer()
        {
            using (var server = new StudioServer())
            {
                // getServices answers Orders before Billing, so the Names assertion below shows
                // that the list is ordered by name and not in the server's order.
                server.Answer("serviceManager/getServices", c => Service("Orders") + Service("Billing"));
                // The rename and clone answers echo the request's newName back as a service
                // element, so the list gains an item under the requested name.
                server.Answer("serviceManager/rename", c => Service((string)c.Element("newName")));
                server.Answer("serviceManager/undeploy", c => "<removed name='" + (string)c.Element("name") + "'/>");
                server.Answer("serviceManager/clone", c => Service((string)c.Element("newName")));
                var services = new MyServicesViewModel(server.Login());
                server.Drain();
                Assert.Equal(new[] { "Billing", "Orders" }, services.ServiceList.Names);

                ServiceItem billing = services.ServiceList.Services[0];
                // Orders is already taken, so the setter throws. The rename check below expects
                // exactly one rename command, so this rejected attempt sent none.
                Assert.Throws<ValidationException>(() => billing.Name = "Orders");
                billing.Name = "Invoices";
                server.Drain();
                var rename = server.Commands("serviceManager/rename").Single();
                Assert.Equal("Billing", (string)rename.Element("oldName"));
                Assert.Equal(new[] { "Invoices", "Orders" }, services.ServiceList.Names);
                // The renamed service is a new item built from the server's answer, not the old
                // Billing object; Invoices now sorts ahead of Orders.
                Assert.NotSame(billing, services.ServiceList.Services[0]);

                // Delete takes the items themselves, found here by name through Search; the delete
                // and the clone are both answered by the same Drain.
                services.Delete(new[] { services.ServiceList.Search("Orders") });
                services.Clone("Invoices", "Invoices2");
                server.Drain();
                Assert.Equal(new[] { "Invoices", "Invoices2" }, services.ServiceList.Names);
            }
        }

        [Fact]
        public void TheScriptTabListsTheServicesScriptsAndTracksTheSelection()
        {
            using (var server = new StudioServer())
            {
                server.Answer("serviceManager/getScriptInfos", c =>
                    "<scriptInfo name='main' version='3' modified='1700000000000'/><scriptInfo name='sub' version='1' modified='1700000000000'/>");
                // The service name given here is sent as the serviceName element of
                // getScriptInfos.
                var scripts = new ScriptInfoViewModel(server.Login(), "Orders");
                server.Drain();

                Assert.Equal("Orders", (string)server.Commands("serviceManager/getScriptInfos").Single().Element("serviceName"));
                Assert.Equal(new[] { "main", "sub" }, scripts.Scripts.Select(s => s.Name));
                Assert.Null(scripts.Selected);

                // Index picks a script by its position in Scripts; IndexScriptNotSelected clears
                // Selected again.
                scripts.Index = 1;
                Assert.Equal("sub", scripts.Selected.Name);
                // The compile-error message stays at opacity 0 until the selected script's Status
                // becomes Warning, and then goes to 1.
                Assert.Equal(0, scripts.CompileErrorMessageOpacity);
                scripts.Selected.Status = Status.Warning;
                Assert.Equal(1, scripts.CompileErrorMessageOpacity);
                scripts.Index = ScriptInfoViewModel.IndexScriptNotSelected;
                Assert.Null(scripts.Selected);
            }
        }

        /// <summary>
        /// Builds one service element in which only the name and the jar path vary; the rest is the
        /// same for every service.
        /// </summary>
        private static string Service(string name)
        {
            return string.Format("<service name='{0}' owner='alice' project='/home/alice/p' version='1' registered='1700000000000'"
                + " jarFilePath='/services/{0}.jar'/>", name);
        }
    }
}
