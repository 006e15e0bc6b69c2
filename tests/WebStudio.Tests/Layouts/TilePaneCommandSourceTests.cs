using System;
using Infragistics.Controls.Lists;
using Xunit;

namespace WebStudio.Tests.Layouts
{
    // The dock manager's and tile view's other rules act on WPF controls (panes, tiles, the
    // keyboard) and their assemblies carry WPF theme attributes, so only this source's parameter
    // and command rules run here without WPF.
    public class TilePaneCommandSourceTests
    {
        [Fact]
        public void AToggleTileStateParameterIsTakenAsTheModeAndCleared()
        {
            var source = new TilePaneCommandSource { CommandType = TilePaneCommand.ToggleTileState };

            source.Parameter = "setmaximized";

            Assert.Null(source.Parameter);
            Assert.IsType<Infragistics.Controls.Lists.Primitives.MaximizeCommand>(source.Command);
        }

        [Fact]
        public void OtherCommandTypesKeepTheirParameterAndUnknownModesAreRefused()
        {
            var maximize = new TilePaneCommandSource { CommandType = TilePaneCommand.Maximize };
            maximize.Parameter = "Toggle";
            Assert.Equal("Toggle", maximize.Parameter);

            var toggle = new TilePaneCommandSource { CommandType = TilePaneCommand.ToggleTileState };
            Assert.Throws<ArgumentException>(() => toggle.Parameter = "Sideways");
        }
    }
}
