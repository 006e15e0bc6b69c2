/*
 * Overlay whose own Visibility follows GlassVisibility; while visible, its Glass element shows a
 * wait cursor. All of this runs in the static change callback, so it only happens when the
 * property value changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Sollador.DataSpider.WebStudio.Views.Controls
{
  public partial class GlassPane : UserControl
  {
    public static readonly DependencyProperty GlassVisibilityProperty =
        DependencyProperty.Register("GlassVisibility", typeof(Visibility),
         typeof(GlassPane), new PropertyMetadata(OnGlassVisibilityChanged));

    public GlassPane()
    {
      // Required to initialize variables
      InitializeComponent();
    }

    public Visibility GlassVisibility
    {
      get { return (Visibility)GetValue(GlassVisibilityProperty); }
      set { SetValue(GlassVisibilityProperty, value); }
    }

    private static void OnGlassVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      GlassPane control = (GlassPane)d;
      Visibility glassVisibility = (Visibility)e.NewValue;
      // Setting the cursor to null clears the wait cursor when the glass is hidden.
      control.Glass.Cursor = glassVisibility == Visibility.Visible ? Cursors.Wait : null;
      control.Visibility = glassVisibility;
    }
  }
}
