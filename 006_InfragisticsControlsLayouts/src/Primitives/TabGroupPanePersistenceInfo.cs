/*
 * Persisted state of a tab group: the container record plus the key of the selected pane.
 * CreatePane returns a new TabGroupPane.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class TabGroupPanePersistenceInfo : ContainerPanePersistenceInfo
    {
        #region Methods

        #region Public Methods

        public override ContainerPane CreatePane()
        {
            // The returned pane is empty, and SelectedPaneKey is not applied to it here.
            return new TabGroupPane();
        }

        #endregion Public Methods 

        #endregion Methods

        #region Properties

        #region Public Properties

        public String SelectedPaneKey { get; set; } 

        #endregion Public Properties 

        #endregion Properties
    }
}
