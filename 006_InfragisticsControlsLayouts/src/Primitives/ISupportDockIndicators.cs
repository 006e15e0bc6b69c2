/*
 * Dock target contract: DisplayPreview returns a Rect for an IProvideDockType and dragged pane,
 * and PerformDockOperation takes the same pair; implementers also supply their manager and
 * centering element.
 */
using System.Windows;

namespace Infragistics.Controls.Layouts.Primitives
{
	public interface ISupportDockIndicators
	{
        void PerformDockOperation(IProvideDockType ipdt, PaneBase draggedPane);
        Rect DisplayPreview(IProvideDockType ipdt, PaneBase draggedPane);
        FrameworkElement ElementToCenterIndicatorTo { get; }
        SupportedDockTypes ResolveSupportedDockType(PaneBase pane);
        XamDockManager Manager { get; }
        bool RestrictToManager { get; }  
	}
}
