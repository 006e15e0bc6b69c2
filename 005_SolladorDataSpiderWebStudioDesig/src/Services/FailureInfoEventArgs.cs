/*
 * Event payload that carries a single FailureInfo, which the constructor requires to be non-null.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    public class FailureInfoEventArgs : EventArgs
    {
        readonly FailureInfo failureInfo;

        public FailureInfoEventArgs(FailureInfo failureInfo)
        {
            // Rejects a null FailureInfo when the object is built, so handlers can read
            // FailureInfo without checking it.
            Assert.NotNull(failureInfo, "FailureInfo");
            this.failureInfo = failureInfo;
        }

        public FailureInfo FailureInfo
        {
            get { return failureInfo; }
        }
    }
}
