/*
 * Panel that shows an icon, header, message and two free content slots. Apart from the icon type,
 * every property reads and writes a named element directly and keeps no copy of its own. Setting
 * Type loads a packaged image for that value; the constructor sets About, so an icon is present
 * from the start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace Sollador.DataSpider.WebStudio.Views.Controls
{
  public partial class InformationPane : UserControl
  {
    public enum IconType
    {
      About,
      Warning
    }

    private IconType type;
    /// <summary>
    /// Never read or written by the members here.
    /// </summary>
    private string imageUri;

    public InformationPane()
    {
      // Required to initialize variables
      InitializeComponent();

      Type = IconType.About;
    }

    public IconType Type
    {
      get
      {
        return type;
      }

      set
      {
        type = value;
        // An undefined enum value, such as one cast from an integer, reaches default and throws
        // ArgumentException.
        switch (type)
        {
          case IconType.About:
            // Component URI that loads the image from the resources of the named assembly; a new
            // BitmapImage is created on each set.
            Icon.Source = new BitmapImage(new Uri("/WebStudio.Studio;component/Images/About_small.png", UriKind.RelativeOrAbsolute));
            break;
          case IconType.Warning:
            Icon.Source = new BitmapImage(new Uri("/WebStudio.Studio;component/Images/Warning_small.png", UriKind.RelativeOrAbsolute));
            break;
          default:
            throw new ArgumentException(string.Format("Unknown IconType: {0}", type));
        }
      }
    }

    public string Header
    {
      get
      {
        return HeaderTextBlock.Text;
      }
      set
      {
        HeaderTextBlock.Text = value;
      }
    }

    public string Message
    {
      get
      {
        return MessageTextBlock.Text;
      }
      set
      {
        MessageTextBlock.Text = value;
      }
    }

    /// <summary>
    /// Takes any content, including a control or a plain object, and hands it to the ContentControl
    /// unchanged.
    /// </summary>
    public object Additional
    {
      get
      {
        return AdditionalControl.Content;
      }
      set
      {
        AdditionalControl.Content = value;
      }
    }

    public object Footer
    {
      get
      {
        return FooterControl.Content;
      }
      set
      {
        FooterControl.Content = value;
      }
    }

    /// <summary>
    /// Alignment of the footer slot within the pane, read from and written to FooterControl.
    /// </summary>
    public HorizontalAlignment FooterHorizontalAlignment
    {
      get { return FooterControl.HorizontalAlignment; }
      set { FooterControl.HorizontalAlignment = value; }
    }

    public VerticalAlignment FooterVerticalAlignment
    {
      get { return FooterControl.VerticalAlignment; }
      set { FooterControl.VerticalAlignment = value; }
    }
  }
}
