/*
 * Loads the HTML Builder XAML resource dictionary once, in the static constructor, and hands out
 * that single shared instance to every caller.
 */
using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// <see cref="ResourceDictionary"/> の参照を取得しやすくするためのユーティリティクラス。
    /// </summary>
    public static class HtmlBuilderResources
    {
        private static readonly ResourceDictionary resources;

        static HtmlBuilderResources()
        {
            resources = new ResourceDictionary();
            // Assigning Source loads the XAML, and the relative component path points into the
            // WebStudio.HtmlBuilder assembly.
            resources.Source = new Uri("/WebStudio.HtmlBuilder;component/WebStudio/HtmlBuilder/Views/HtmlBuilderResources.xaml", UriKind.Relative);
        }

        /// <summary>
        /// <see cref="ResourceDictionary"/> のインスタンス。
        /// </summary>
        public static ResourceDictionary Resources
        {
            get
            {
                return resources;
            }
        }
    }
}
