using System;

using System.Windows;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public static class AnimationUtil
    {

        public static void Blink(DependencyObject target)
        {
            Blink(target, null);
        }

        /// <summary>
        /// Uses the one shared BlinkAnimation storyboard, so a new blink stops and retargets any
        /// blink already running.
        /// </summary>
        public static void Blink(DependencyObject target, Action completed)
        {
            var blinkAnimation = (Storyboard)ApplicationContext.Application.Resources["BlinkAnimation"];
            blinkAnimation.Stop();
            Storyboard.SetTarget(blinkAnimation, target);
            // Completed handlers are added on every call and never removed, so older callbacks
            // also run each time this storyboard completes.
            blinkAnimation.Completed += (o, ev) => blinkAnimation.Stop();
            blinkAnimation.Completed += (o, ev) => { if (completed != null) completed(); };
            blinkAnimation.Begin();
        }
    }
}
