using Sollador.DataSpider.WebStudio.Designer.Views.Option;
using Sollador.DataSpider.WebStudio.Resources.Designer.Option;
using Xunit;

namespace WebStudio.Tests.DesignerViews
{
    /// <summary>
    /// The option dialog itself can't be built here: its run options edit the execution type in
    /// the studio's choice editor, whose view model holds a WPF DispatcherTimer.
    /// </summary>
    public class OptionTests
    {
        [Fact]
        public void BuiltInExecutionTypesShowTheirNamesAndOtherTypesShowAsTyped()
        {
            Assert.Equal(DesignerOptionStrings.ExecTypeDisplayNameProduction, RunOptionViewModel.ExecutionType2DisplayString("production"));
            Assert.Equal(DesignerOptionStrings.ExecTypeDisplayNameTest, RunOptionViewModel.ExecutionType2DisplayString("test"));
            Assert.Equal("nightly", RunOptionViewModel.ExecutionType2DisplayString("nightly"));
        }
    }
}
