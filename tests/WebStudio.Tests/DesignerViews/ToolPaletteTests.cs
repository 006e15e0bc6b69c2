using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.DesignerViews
{
    /// <summary>
    /// The script editor's own loader makes its items through the designer's component
    /// configurators, and a DesignerContext can't be made here (its clipboards hold the editor's
    /// icon view models, whose positions are WPF Points): these tests give the loader items of
    /// their own and check how it builds the palette from the server's categories.
    /// </summary>
    [Collection("StudioServer")]
    public class ToolPaletteTests
    {
        private sealed class LabelLoader : ToolPaletteItemLoaderBase
        {
            public LabelLoader(IServices services) : base(services, null) { }

            // Items of a kind the editor can't place are left out, as the script editor's loader
            // does with unknown types.
            protected override PaletteItemViewModel CreatePaletteItem(Param item)
            {
                return item.ContainsAttribute("type") ? null : new PaletteItemViewModel { Label = item["label"] };
            }
        }

        [Fact]
        public void ThePaletteIsBuiltFromTheCategoriesTheServerDefines()
        {
            using var server = new StudioServer();
            server.Answer("designerService/getPaletteItemCategory", c =>
                "<categories>" +
                "<category name='Flow'>" +
                "<subCategory label='Control'><item label='Branch'/><item type='note' label='Not placeable'/><item label='Loop'/></subCategory>" +
                "<subCategory label='Notes'><item type='note' label='Memo'/></subCategory>" +
                "</category>" +
                "<category name='Unplaceable'><subCategory label='Other'><item type='note' label='x'/></subCategory></category>" +
                "</categories>");
            // The loader asks through the session's context, as the shell sets it at login.
            var session = server.Login();
            StudioContext.Current = session;
            var loader = new LabelLoader(session.Services);

            var categories = StudioServer.Await<List<PaletteItemCategoryViewModel>>(
                done => loader.LoadCategories(new[] { new Param("targetEditor", "script") }, done));

            // A group whose items are all left out is not shown, nor a category left without one.
            var flow = Assert.Single(categories);
            Assert.Equal("Flow", flow.Name);
            var control = Assert.Single(flow.SubCategories);
            Assert.Same(control, Assert.Single(flow.Items));
            Assert.Equal(new[] { "Branch", "Loop" }, control.PaletteItems.Select(item => item.Label));
            var command = Assert.Single(server.Commands("designerService/getPaletteItemCategory"));
            Assert.Equal("script", (string)command.Element("targetEditor"));
        }
    }
}
