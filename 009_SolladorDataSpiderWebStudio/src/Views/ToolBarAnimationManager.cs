/*
 * Collapses and expands the Studio tool bar area by switching Studio.Instance.TheStudio between
 * the StateCollapsed and StateExpanded visual states. Collapsing saves the area's GridLength
 * height once. It also retargets the collapse animation to start from, and the expand animation to
 * end at, the area's current rendered height. FinishExpansion writes the saved GridLength back to
 * the area's Height and marks the area fully expanded again.
 */
using System.Windows;
using System.Windows.Media.Animation;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class ToolBarAnimationManager
    {
        /// <summary>
        /// True while no collapse has happened since the last expansion, which limits the height
        /// capture to the first collapse.
        /// </summary>
        private bool fullyExpanded = true;

        private GridLength lastGridLength;

        public void ExpandToolBar()
        {
            fullyExpanded = true;
            VisualStateManager.GoToState(Studio.Instance.TheStudio, "StateExpanded", true);
        }

        public void CollapseToolBar()
        {
            if (fullyExpanded)
            {
                lastGridLength = Studio.Instance.ToolBarArea.Height;
                fullyExpanded = false;
            }

            // Both animations are retargeted from ActualHeight on each collapse, so they follow
            // the area's current pixel height.
            GetCollapseAnimation().From = Studio.Instance.ToolBarArea.ActualHeight;
            GetExpandAnimation().To = Studio.Instance.ToolBarArea.ActualHeight;
            VisualStateManager.GoToState(Studio.Instance.TheStudio, "StateCollapsed", true);
        }

        public void FinishExpansion()
        {
            Studio.Instance.ToolBarArea.Height = lastGridLength;
            fullyExpanded = true;
        }

        private DoubleAnimation GetExpandAnimation()
        {
            // Finds ExpandedStateGroup on Studio.Instance.LayoutRoot and returns the first child
            // of its StateExpanded storyboard. The cast throws if that child is not a
            // DoubleAnimation.
            foreach (VisualStateGroup visualStateGroup in VisualStateManager.GetVisualStateGroups(Studio.Instance.LayoutRoot))
            {
                if (visualStateGroup.Name == "ExpandedStateGroup")
                {
                    foreach (VisualState visualState in visualStateGroup.States)
                    {
                        if (visualState.Name == "StateExpanded")
                        {
                            return (DoubleAnimation)visualState.Storyboard.Children[0];
                        }
                    }
                }
            }

            throw new System.InvalidOperationException("DoubleAnimation in StateExpanded not found.");

        }

        /// <summary>
        /// Same search for StateCollapsed; throws InvalidOperationException when the state is
        /// absent.
        /// </summary>
        private DoubleAnimation GetCollapseAnimation()
        {
            foreach (VisualStateGroup visualStateGroup in VisualStateManager.GetVisualStateGroups(Studio.Instance.LayoutRoot))
            {
                if (visualStateGroup.Name == "ExpandedStateGroup")
                {
                    foreach (VisualState visualState in visualStateGroup.States)
                    {
                        if (visualState.Name == "StateCollapsed")
                        {
                            return (DoubleAnimation)visualState.Storyboard.Children[0];
                        }
                    }
                }
            }

            throw new System.InvalidOperationException("DoubleAnimation in StateCollapsed not found.");
        }
    }
}
