/*
 * Persisted state of a split pane: the container record plus the split orientation. CreatePane
 * returns a new SplitPane.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class SplitPanePersistenceInfo : ContainerPanePersistenceInfo
    {
        #region Properties

        #region Public Properties

        public Orientation Orientation { get; set; } 

        #endregion Public Properties

        #endregion Properties

        #region Methods

        #region Public Methods

        public override ContainerPane CreatePane()
        {
            // The returned pane is empty, and neither Orientation nor Panes is applied to it here.
            return new SplitPane();
        }

        #endregion Public Methods 

        #endregion Methods
    }
}
