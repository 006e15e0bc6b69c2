/*
 * Tests NamingManager. It proposes a free name by appending "(n)" with the first unused index, and
 * it registers names given as strings or as named objects, skipping empty and null names.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class NamingManagerTests
    {
        private class Named : NamedObject
        {
            public string Name { get; set; }
        }

        [Fact]
        public void NewNameAppendsTheFirstFreeIndex()
        {
            var names = new NamingManager(new[] { "Flow", "Flow(1)" });

            // "Flow" and "Flow(1)" are taken, so index 1 is used and "Flow(2)" comes back. A name
            // nobody holds comes back unchanged.
            Assert.Equal("Flow(2)", names.NewName("Flow"));
            Assert.Equal("Other", names.NewName("Other"));
        }

        [Fact]
        public void ATakenIndexedNameCountsFromItsBaseAndAnInvalidIndexIsKept()
        {
            var names = new NamingManager(new[] { "Flow(3)", "Flow(0)" });

            // "Flow(3)" is taken, so counting starts from its base "Flow" and gives the first free
            // index, 1. "(0)" is not taken as an index, so "Flow(0)" is treated as a whole base
            // name and becomes "Flow(0)(1)".
            Assert.Equal("Flow(1)", names.NewName("Flow(3)"));
            Assert.Equal("Flow(0)(1)", names.NewName("Flow(0)"));
        }

        [Fact]
        public void NamedObjectsRegisterTheirNamesAndBlankNamesAreSkipped()
        {
            var names = new NamingManager(new NamedObject[] { new Named { Name = "Map" }, new Named { Name = "" } });
            // Neither the empty name nor null ends up registered, so ExistName reports false for
            // both.
            names.Register((string)null);

            Assert.True(names.ExistName("Map"));
            Assert.False(names.ExistName(""));
            Assert.False(names.ExistName(null));
        }
    }
}
