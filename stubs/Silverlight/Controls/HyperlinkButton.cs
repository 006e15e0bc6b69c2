// Stands in for the Silverlight runtime: System.Windows.Controls.HyperlinkButton, as the parts call it:
// a button drawn as its bare content, with a hand cursor; a click on one with a NavigateUri opens the
// address with the desktop's handler for it.
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class HyperlinkButton : ButtonBase
    {
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton), new PropertyMetadata(null));

        static HyperlinkButton()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(HorizontalAlignmentProperty, new TemplateBindingExtension(HorizontalContentAlignmentProperty));
            presenter.SetValue(VerticalAlignmentProperty, new TemplateBindingExtension(VerticalContentAlignmentProperty));
            border.AppendChild(presenter);
            TemplateProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(new ControlTemplate(typeof(HyperlinkButton)) { VisualTree = border }));
            CursorProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(Cursors.Hand));
            ForegroundProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(Brushes.Blue, FrameworkPropertyMetadataOptions.Inherits));
        }

        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            Uri uri = NavigateUri;
            // A relative NavigateUri is ignored here. Silverlight's HyperlinkButton instead
            // navigates a relative address within the application's navigation frame. An absolute
            // address is handed to the shell, which opens it with its registered handler.
            if (uri != null && uri.IsAbsoluteUri)
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }
    }
}
