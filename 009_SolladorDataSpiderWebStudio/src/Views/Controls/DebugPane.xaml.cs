/*
 * Panel showing an icon, a header, a message and two content slots. Its properties forward
 * straight to the elements named in the XAML. Type picks the icon by loading one of two images
 * from the assembly's component resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public partial class DebugPane : UserControl
    {
        public enum IconType { About, Warning }

        private IconType type;
        private string imageUri;

        public DebugPane()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the setter writes to Icon, which only
            // exists once the XAML is loaded.
            this.Type = IconType.About;
        }

        public IconType Type
        {
            get { return type; }

            set {
                type = value;

                switch (type)
                {
                    case IconType.About:
                        Icon.Source = new BitmapImage(new Uri("/WebStudio.Studio;component/Images/About_small.png", UriKind.RelativeOrAbsolute));
                        break;
                    case IconType.Warning:
                        Icon.Source = new BitmapImage(new Uri("/WebStudio.Studio;component/Images/Warning_small.png", UriKind.RelativeOrAbsolute));
                        break;
                    // Reached only by a value outside the two declared members, such as a cast
                    // integer. The field is already overwritten when this throws.
                    default:
                        throw new ArgumentException(string.Format("Unknown IconType: {0}", type));
                }
            }
        }

        public string Header
        {
            get { return HeaderTextBlock.Text; }
            set { HeaderTextBlock.Text = value; }
        }

        public string Message
        {
            get { return MessageTextBlock.Text; }
            set { MessageTextBlock.Text = value; }
        }

        /// <summary>
        /// Takes any object: a UIElement is shown as is, and other values are shown through the
        /// content control's template.
        /// </summary>
        public object Additional
        {
            get { return AdditionalControl.Content; }
            set { AdditionalControl.Content = value; }
        }

        public object Footer
        {
            get { return FooterControl.Content; }
            set { FooterControl.Content = value; }
        }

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
