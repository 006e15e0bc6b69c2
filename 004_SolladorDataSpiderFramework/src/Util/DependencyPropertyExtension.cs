/*
 * Keeps one static callback per DependencyProperty, registered once, which code can later run for
 * that property through dp.Apply(d, e).
 */
using System.Windows;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Util
{
    public static class DependencyPropertyExtension
    {
        private static readonly Dictionary<DependencyProperty, PropertyChangedCallback> callbackMap = new Dictionary<DependencyProperty, PropertyChangedCallback>();

        public static void RegisterApplyCallback(this DependencyProperty dp, PropertyChangedCallback callback)
        {
            // Dictionary.Add throws ArgumentException if the property already has a callback.
            callbackMap.Add(dp, callback);
        }

        public static void Apply(this DependencyProperty dp, DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws KeyNotFoundException when no callback was registered for dp.
            callbackMap[dp](d, e);
        }
    }
}
