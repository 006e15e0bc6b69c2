/*
 * Event data carrying the TestConnectResult of a connection test. ConnectionConfigViewModel raises
 * it from TestConnect once the service returns the result, and the result cannot be replaced
 * afterwards.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Database;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class TestConnectCompletedEventArgs : EventArgs
    {
        private readonly TestConnectResult result;

        public TestConnectCompletedEventArgs(TestConnectResult result)
        {
            this.result = result;
        }

        public TestConnectResult Result
        {
            get
            {
                return result;
            }
        }
    }
}
