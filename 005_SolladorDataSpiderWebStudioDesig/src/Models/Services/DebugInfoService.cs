/*
 * Relays variable snapshots to subscribers: SetVariableSnapshot wraps the snapshot in event args
 * and raises VariableSnapshotSet synchronously on the caller's thread.
 */
using System;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public class DebugInfoService : DesignerBaseService, IDebugInfoService
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<VariableSnapshotEventArgs> VariableSnapshotSet = delegate { };

        public DebugInfoService(DesignerContext context)
            : base(context)
        {
        }

        public void SetVariableSnapshot(VariableSnapshot variableSnapshot)
        {
            VariableSnapshotSet(this, new VariableSnapshotEventArgs(variableSnapshot));
        }
    }
}
