/*
 * Defines a bare control whose appearance comes only from the default style looked up by its type.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class PreviewIndicator : Control
    {
        public PreviewIndicator()
        {
            // Without this key, the default style lookup does not find the style for this type.
            this.DefaultStyleKey = typeof(PreviewIndicator);
        }
    }
}
