/*
 * A tree item panel with a text label and an icon, filled through property change callbacks. Text
 * is copied into the Label element. ImageUri is converted from a string into an ImageSource for
 * the Icon element. The CLR setters refuse null, but SetValue and bindings skip those setters, so
 * the callbacks can still receive null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class RightToLeftTreeItemPanel
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof (string), typeof (RightToLeftTreeItemPanel), new PropertyMetadata((d, e) => ((RightToLeftTreeItemPanel) d).Label.Text = (string) e.NewValue));

        public static readonly DependencyProperty ImageUriProperty = DependencyProperty.Register(
            "ImageUri", typeof (string), typeof (RightToLeftTreeItemPanel), new PropertyMetadata((d, e) =>
                                                                                                     {
                                                                                                         var uri = (string)e.NewValue;
                                                                                                         // A null URI leaves the previous icon in place
                                                                                                         // instead of clearing it.
                                                                                                         if (uri != null)
                                                                                                         {
                                                                                                             ((RightToLeftTreeItemPanel)d).Icon.Source =
                                                                                                                 new ImageSourceConverter().ConvertFromString(uri) as ImageSource;
                                                                                                         }
                                                                                                     }));

        public string Text
        {
            get
            {
                var result = (string) GetValue(TextProperty);
                // Returns an empty string while unset, whereas ImageUri returns null until a value
                // is stored.
                return result ?? string.Empty;
            }
            set
            {
                // Null is refused here rather than mapped, so code clearing the label must pass an
                // empty string.
                if (value == null) throw new ArgumentNullException("value");
                SetValue(TextProperty, value);
            }
        }

        public string ImageUri
        {
            get { return (string) GetValue(ImageUriProperty); }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                SetValue(ImageUriProperty, value);
            }
        }

        public RightToLeftTreeItemPanel()
        {
            InitializeComponent();
        }
    }
}
