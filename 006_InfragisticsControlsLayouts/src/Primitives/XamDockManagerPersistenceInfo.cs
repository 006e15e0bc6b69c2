/*
 * Top-level persisted layout of a dock manager. It keeps separate lists of pane records for
 * docked, closed, document-host, unpinned and floating panes, plus the orientation of the document
 * host.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class XamDockManagerPersistenceInfo
    {
        #region Properties

        #region Public Properties

        /// <summary>
        /// Each list holds the base record type, so one list can mix content, split and tab-group
        /// records.
        /// </summary>
        public List<PanePersistenceInfo> Panes { get; set; }

        public List<PanePersistenceInfo> ClosedPanes { get; set; }

        public List<PanePersistenceInfo> DocumentContentHostPanes { get; set; }

        public List<PanePersistenceInfo> UnpinnedPanes { get; set; }

        public List<PanePersistenceInfo> FloatingPanes { get; set; }

        public Orientation DocumentContentHostOrientation { get; set; }  

        #endregion Public Properties 

        #endregion Properties
    }
}
