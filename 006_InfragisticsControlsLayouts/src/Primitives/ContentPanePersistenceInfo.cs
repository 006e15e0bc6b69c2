/*
 * Persisted state of a single content pane: the shared pane fields plus its key, its pin state,
 * its unpinned size and whether it was active.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class ContentPanePersistenceInfo : PanePersistenceInfo
    {
        #region Properties

        #region Public Properties

        public String Key { get; set; }
        public bool IsPinned { get; set; }
        public Size UnpinnedSize { get; set; }
        public bool IsActive { get; set; } 

        #endregion Public Properties 

        #endregion Properties
    }
}
