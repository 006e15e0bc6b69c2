/*
 * Tests ServiceContainer. Services and UI services are registered and looked up by an interface
 * type, and a later registration under the same type replaces the earlier one. A lookup by any
 * type not registered throws InvalidProgramException, and a child container falls back to its
 * parent.
 */
using System;
using Sollador.DataSpider.Framework.Services;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class ServiceContainerTests
    {
        /// <summary>
        /// These interfaces are empty; only their types matter as registration keys.
        /// </summary>
        private interface IGreeter : IService
        {
        }

        private class Greeter : IGreeter
        {
        }

        private interface IScreen : IUiService
        {
        }

        private class Screen : IScreen
        {
        }

        [Fact]
        public void HandsOutWhatWasLastRegisteredUnderTheInterface()
        {
            var container = new ServiceContainer();
            var screen = new Screen();
            var greeter = new Greeter();
            container.RegisterService<IGreeter>(new Greeter());
            container.RegisterService<IGreeter>(greeter);
            container.RegisterUiService<IScreen>(screen);

            Assert.Same(greeter, container.GetService<IGreeter>());
            Assert.Same(screen, container.GetUiService<IScreen>());
            // Lookup goes by the registered type, so the concrete class Greeter is not found even
            // though the registered instance is one.
            Assert.Throws<InvalidProgramException>(() => container.GetService<Greeter>());
        }

        [Fact]
        public void AChildFallsBackToItsParentAndTheRootThrowsOnAMiss()
        {
            var parent = new ServiceContainer();
            var greeter = new Greeter();
            parent.RegisterService<IGreeter>(greeter);
            var child = new ServiceContainer(parent);

            Assert.Same(greeter, child.GetService<IGreeter>());
            // Neither the child nor its parent holds IScreen, and the miss ends in an exception
            // rather than a null.
            Assert.Throws<InvalidProgramException>(() => child.GetUiService<IScreen>());
        }
    }
}
