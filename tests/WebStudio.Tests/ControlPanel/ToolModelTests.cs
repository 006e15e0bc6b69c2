/*
 * Checks how control panel tool models present and validate their values, building each object
 * directly with no server. It covers a global resource row's capacity and pool count text, the
 * limits a repository pool capacity enforces between its initial and maximum sizes, and the short
 * codes sent for mount types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB;
using Xunit;

namespace WebStudio.Tests.ControlPanel
{
    public class ToolModelTests
    {
        [Fact]
        public void AGlobalResourceRowShowsItsPoolByPoolType()
        {
            var resource = new Sollador.DataSpider.WebStudio.Models.GlobalResource.GlobalResource
            {
                Name = "orders", ModuleLabel = "Oracle", ResourceLabel = "Connection",
                CurrentLoad = 3, PassiveSize = 5, MaxCapacity = 8, PoolType = PoolType.Limited
            };
            // The row reads the resource on every get, so changing PoolType afterwards changes
            // MaxCapacity without building a new row.
            var row = new GlobalResourceModel(resource);
            Assert.Equal("8", row.MaxCapacity);
            // PoolCount puts the current load first and the passive size in brackets after it: a
            // load of 3 and a passive size of 5 give "3", the opening text, "5", then the closing
            // text.
            Assert.Equal("3" + GlobalResourceStrings.SpaceAndBracketOpen + "5" + GlobalResourceStrings.BracketClose, row.PoolCount);
            resource.PoolType = PoolType.Unlimited;
            Assert.Equal(GlobalResourceStrings.PoolTypeUnlimited, row.MaxCapacity);
            resource.PoolType = PoolType.Disabled;
            Assert.Equal(GlobalResourceStrings.PoolTypeDisabled, row.MaxCapacity);
            // A value outside the defined pool types has no display text, so reading MaxCapacity
            // throws ArgumentException.
            resource.PoolType = (PoolType)7;
            Assert.Throws<ArgumentException>(() => row.MaxCapacity);
        }

        [Fact]
        public void ARepositoryPoolCannotBeSmallerThanItStarts()
        {
            var capacity = new PoolCapacity { Initial = 10 };
            // A Max below the Initial of 10 is rejected, while a Max equal to it is accepted. The
            // final check shows that none of the rejected sets changed either value.
            Assert.Throws<ValidationException>(() => capacity.Max = 5);
            capacity.Max = 10;
            Assert.Throws<ValidationException>(() => capacity.Max = 0);
            Assert.Throws<ValidationException>(() => capacity.Initial = -1);
            Assert.Equal(new[] { 10, 10 }, new[] { capacity.Initial, capacity.Max });
        }

        [Fact]
        public void ARepositoryPoolCannotStartAboveItsMaximum()
        {
            var capacity = new PoolCapacity { Initial = 5, Max = 10 };
            // Raising Initial above the Max of 10 throws, while raising it to exactly Max is
            // allowed.
            Assert.Throws<ValidationException>(() => capacity.Initial = 20);
            capacity.Initial = 10;
            Assert.Equal(new[] { 10, 10 }, new[] { capacity.Initial, capacity.Max });
        }

        [Fact]
        public void AMountTypeGoesToTheServerAsItsShortCode()
        {
            // Each mount type maps to a four-letter lowercase code, and an undefined value throws
            // ArgumentException.
            Assert.Equal("slfs", MountTypeUtil.ConvertToString(MountType.SimpleLFS));
            Assert.Equal("elfs", MountTypeUtil.ConvertToString(MountType.ExtendedLFS));
            Assert.Equal("dbfs", MountTypeUtil.ConvertToString(MountType.DBFS));
            Assert.Throws<ArgumentException>(() => MountTypeUtil.ConvertToString((MountType)9));
        }
    }
}
