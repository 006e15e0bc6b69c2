/*
 * Hyperlink button with an icon and text that glows on hover. Each dependency property pushes its
 * value into a named part (Label, DisabledTextOverlay, Icon, GlowEffect) from its change callback,
 * so a part is updated only when a value changes. Mouse handlers toggle the glow and underline,
 * and the IsEnabledChanged handler shows grey overlays while the button is disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sollador.DataSpider.Framework.Util;


namespace Sollador.DataSpider.WebStudio.Views.Controls
{
  public partial class ImageHyperlinkButton : HyperlinkButton
  {
    /// <summary>
    /// Defaults to empty. The callback copies the text to both the label and the disabled overlay,
    /// so the overlay text always matches the label.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(ImageHyperlinkButton),
         new PropertyMetadata(string.Empty, (d, e) =>
         {
           ImageHyperlinkButton @this = (ImageHyperlinkButton)d;
           @this.Label.Text = (string)e.NewValue;
           @this.DisabledTextOverlay.Text = (string)e.NewValue;
         }));

    /// <summary>
    /// Has no default value; each change builds a new BitmapImage, and both relative and absolute
    /// URIs are accepted. A null value makes the Uri constructor throw.
    /// </summary>
    public static readonly DependencyProperty ImageUriProperty =
        DependencyProperty.Register("ImageUri", typeof(string), typeof(ImageHyperlinkButton),
         new PropertyMetadata((d, e) => ((ImageHyperlinkButton)d).Icon.Source =
             new BitmapImage(new Uri((string)e.NewValue, UriKind.RelativeOrAbsolute))));

    /// <summary>
    /// Forwards straight to the blur radius of GlowEffect; the glow only shows while hovered, when
    /// its opacity is 1.
    /// </summary>
    public static readonly DependencyProperty GlowRadiusProperty =
        DependencyProperty.Register("GlowRadius", typeof(double), typeof(ImageHyperlinkButton),
         new PropertyMetadata((d, e) => ((ImageHyperlinkButton)d).GlowEffect.BlurRadius = (double)e.NewValue));

    /// <summary>
    /// Forwards straight to the colour of GlowEffect.
    /// </summary>
    public static readonly DependencyProperty GlowColorProperty =
        DependencyProperty.Register("GlowColor", typeof(Color), typeof(ImageHyperlinkButton),
         new PropertyMetadata((d, e) => ((ImageHyperlinkButton)d).GlowEffect.Color = (Color)e.NewValue));

    /// <summary>
    /// Applies the shared style by resource key "HyperlinkButtonStyle" from the application
    /// resources, then adds the double-click preventer through ControlUtil.
    /// </summary>
    public ImageHyperlinkButton()
    {
      // Required to initialize variables
      InitializeComponent();

      // Style
      Style = (Style)ApplicationContext.Application.Resources["HyperlinkButtonStyle"];

      // Double click preventer
      ControlUtil.AddDoubleClickPreventer(this);

      // In IETester that PropertyChanged event of Button.IsEnabled property is not raised correctly, then IsEnabled attribute of underlying HTML element is not set in 4.0.10.3.
      IsEnabledChanged += this.OnIsEnabledChanged;
    }

    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    public string ImageUri
    {
      get { return (string)GetValue(ImageUriProperty); }
      set { SetValue(ImageUriProperty, value); }
    }

    public double GlowRadius
    {
      get { return (double)GetValue(GlowRadiusProperty); }
      set { SetValue(GlowRadiusProperty, value); }
    }

    public Color GlowColor
    {
      get { return (Color)GetValue(GlowColorProperty); }
      set { SetValue(GlowColorProperty, value); }
    }

    /// <summary>
    /// Hover shows the glow at full opacity and underlines the label; the leave handler undoes
    /// both.
    /// </summary>
    private void OnHyperlinkButtonMouseEnter(object sender, MouseEventArgs e)
    {
      GlowEffect.Opacity = 1.0;
      Label.TextDecorations = TextDecorations.Underline;
    }

    private void OnHyperlinkButtonMouseLeave(object sender, MouseEventArgs e)
    {
      GlowEffect.Opacity = 0.0;
      Label.TextDecorations = null;
    }

    /// <summary>
    /// Reads IsEnabled rather than e.NewValue; the two overlays are visible only while the button
    /// is disabled.
    /// </summary>
    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      DisabledTextOverlay.Visibility = IsEnabled ? Visibility.Collapsed : Visibility.Visible;
      DisabledImageOverlay.Visibility = IsEnabled ? Visibility.Collapsed : Visibility.Visible;
    }
  }
}
