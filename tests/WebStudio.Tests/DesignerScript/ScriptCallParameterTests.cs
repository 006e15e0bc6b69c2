using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall;
using Sollador.DataSpider.WebStudio.Models.IO;
using Xunit;

namespace WebStudio.Tests.DesignerScript
{
    /// <summary>
    /// The script call dialog lists the called script's parameters as rows. Its view model needs a
    /// designer (not on Linux); the rows it makes are driven here.
    /// </summary>
    public class ScriptCallParameterTests
    {
        [Fact]
        public void AParameterRowOffersEachTypeOnceAndAnXmlInputWithNoSourceSaysSo()
        {
            var row = new InputVariableViewModel(new[] { "reader" }) { VariableName = "doc", Type = IoType.Xml.ToDisplayString() };

            // every type but None, which shows as String a second time
            Assert.Equal(7, row.Types.Length);
            Assert.Equal(row.Types.Length, row.Types.Distinct().Count());
            Assert.Contains(IoType.Xml.ToDisplayString(), row.Types);

            row.Value = "";
            Assert.Equal(ComponentModel.NoInputDataString, row.Value);
            row.Value = "reader";
            Assert.Equal("reader", row.Value);

            row.Type = IoType.Integer.ToDisplayString();
            row.Value = "";
            Assert.Equal("", row.Value);
            // clearing the type's choice keeps the type
            row.Type = null;
            Assert.Equal(IoType.Integer, IoTypeHelper.FromDisplayString(row.Type));
        }
    }
}
