/*
 * Lets a component icon report a center point for drawing links even when its model is hidden, by
 * borrowing the position of an alternative component's icon among its siblings. It also runs a
 * block animation only while the data-flow overlay is visible, and copies that visibility into the
 * view model.
 */
using System.Linq;
using System.Windows;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class ComponentIcon : ImageIcon
    {
        public void BeginPspBlockAnimation()
        {
            if (!IsPspDataFlowVisible)
            {
                return;
            }
            // Stopping first makes Begin restart the animation from its start rather than leaving
            // an earlier run in place.
            PspBlockAnimation.Stop();
            PspBlockAnimation.Begin();
        }

        public void StopPspBlockAnimation()
        {
            if (!IsPspDataFlowVisible)
            {
                return;
            }
            PspBlockAnimation.Stop();
        }

        protected override void OnIsPspDataFlowVisiblePropertyChanged(bool visible)
        {
            base.OnIsPspDataFlowVisiblePropertyChanged(visible);
            ((ComponentIconViewModel)DataContext).IsPspDataFlowVisible = visible;
        }

        public override Point ImageCenterPoint
        {
            get
            {
                ComponentModel componentModel = ((ComponentIconViewModel)DataContext).ComponentModel;

                if (componentModel.IsVisible)
                {
                    return base.ImageCenterPoint;
                }

                ComponentModel alternative = ComponentModelUtil.GetAlternativeLinkPoint(componentModel);
                if (alternative == null)
                {
                    // A NaN point means no link point exists, because the hidden component has no
                    // alternative.
                    return new Point(double.NaN, double.NaN);
                }

                ImageIcon imageIcon = LookupImageIconByComponentModel(alternative);
                if (imageIcon == null)
                {
                    return new Point(double.NaN, double.NaN);
                }
                // The alternative icon is moved to its model's X and Y before its center is read,
                // so the center matches the current model coordinates.
                imageIcon.ImagePosition = new Point(alternative.X, alternative.Y);
                return imageIcon.ImageCenterPoint;
            }
        }

        private ImageIcon LookupImageIconByComponentModel(ComponentModel component)
        {
            // Only icons under the same parent are searched, and they are matched by model
            // reference; the result is null when none matches.
            return ControlUtil.GetChildren(Parent)
                              .OfType<ComponentIcon>()
                              .FirstOrDefault(icon => ((ComponentIconViewModel)icon.DataContext).ComponentModel == component);
        }
    }
}
