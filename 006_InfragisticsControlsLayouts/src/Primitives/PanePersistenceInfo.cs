/*
 * Plain settable fields shared by every persisted pane record: where it docks, whether it is
 * visible or floating, its docked, floating, current and previous sizes, its float position, its
 * split weight and whether it is maximized.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public abstract class PanePersistenceInfo
    {
        #region Properties

        #region Public Properties

        public XamDockLocation Location { get; set; }
        public bool Visible { get; set; }
        public bool IsFloating { get; set; }

        public Size DockSize { get; set; }
        public Size FloatingSize { get; set; }

        public Size Size { get; set; }
        public Size PreviousSize { get; set; }
        public Point FloatPosition { get; set; }
        public double SplitWeight { get; set; }
        public bool IsMaximized { get; set; }

        #endregion Public Properties

        #endregion Properties
    }
}
