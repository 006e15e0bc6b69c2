/*
 * Event payload that carries one Log entry, which is asserted to be non-null at construction.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    public class LogEventArgs : EventArgs
    {
        readonly Log log;

        public LogEventArgs(Log log)
        {
            Assert.NotNull(log, "Log");
            this.log = log;
        }

        public Log Log
        {
            get { return log; }
        }
    }
}
