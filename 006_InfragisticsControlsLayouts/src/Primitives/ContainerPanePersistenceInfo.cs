/*
 * Base persisted state for a pane that holds other panes. It adds the list of child records to the
 * fields shared by all pane records.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public abstract class ContainerPanePersistenceInfo : PanePersistenceInfo
    {
        #region Methods

        #region Public Methods

        /// <summary>
        /// Each subclass returns a new, empty pane of its own kind.
        /// </summary>
        public abstract ContainerPane CreatePane();

        #endregion Public Methods 

        #endregion Methods

        #region Properties

        #region Public Properties

        public List<PanePersistenceInfo> Panes { get; set; } 

        #endregion Public Properties 

        #endregion Properties
    }
}
