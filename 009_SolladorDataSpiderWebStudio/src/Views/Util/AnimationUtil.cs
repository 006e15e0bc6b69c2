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
            // Each handler removes itself when it runs, so a callback runs once; one of a blink
            // cut short by a newer blink runs when the storyboard next completes.
            EventHandler handler = null;
            handler = (o, ev) => { blinkAnimation.Completed -= handler; blinkAnimation.Stop(); if (completed != null) completed(); };
            blinkAnimation.Completed += handler;
            blinkAnimation.Begin();
        }
    }
}
