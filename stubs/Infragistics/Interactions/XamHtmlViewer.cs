// Stands in for Infragistics' XamHtmlViewer: shows the page at SourceUri.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Interactions
{
    public class XamHtmlViewer : ContentControl
    {
        public static readonly DependencyProperty SourceUriProperty = DependencyProperty.Register(
            "SourceUri", typeof(Uri), typeof(XamHtmlViewer), new PropertyMetadata(null, OnSourceUriChanged));

        private WebBrowser _browser;

        public Uri SourceUri
        {
            get { return (Uri)GetValue(SourceUriProperty); }
            set { SetValue(SourceUriProperty, value); }
        }

        private static void OnSourceUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamHtmlViewer viewer = (XamHtmlViewer)d;
            Uri uri = (Uri)e.NewValue;
            if (uri == null)
            {
                viewer.Content = null;
                viewer._browser = null;
                return;
            }
            if (viewer._browser == null)
            {
                viewer._browser = new WebBrowser();
                viewer.Content = viewer._browser;
            }
            viewer._browser.Navigate(uri);
        }
    }
}
