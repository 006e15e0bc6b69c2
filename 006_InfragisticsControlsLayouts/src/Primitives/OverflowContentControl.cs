/*
 * A templated control that finds three named parts in its template: an overflow area, a content
 * area and a layout panel. It hands itself to that panel as the panel's Owner. The panel then
 * measures and arranges the two areas side by side. Content and ContentTemplate are stored as
 * dependency properties for the template to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class OverflowContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register( "Content", typeof( object ), typeof( OverflowContentControl ), new PropertyMetadata( ContentChanged ) );

        public object Content
        {
            get { return GetValue( ContentProperty ); }
            set { SetValue( ContentProperty, value ); }
        }

        private static void ContentChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {          
        }

        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register( "ContentTemplate", typeof( DataTemplate ), typeof( OverflowContentControl ), new PropertyMetadata( ContentTemplateChanged ) );

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue( ContentTemplateProperty ); }
            set { SetValue( ContentTemplateProperty, value ); }
        }

        private static void ContentTemplateChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {
        }

        public OverflowContentControl()
        {
            // The default style keyed by this type supplies the template from which the named
            // parts are read.
            this.DefaultStyleKey = typeof( OverflowContentControl );
        }

        /// <summary>
        /// Both areas are read by OverflowContentPanel during layout, and either may be null.
        /// </summary>
        internal FrameworkElement OverflowArea { get; set; }

        internal ContentControl ContentArea { get; set; }
        
        private OverflowContentPanel _panel;

        public override void OnApplyTemplate()
        {
            // The old panel is detached before a new template is read, so a panel from a replaced
            // template stops reaching into this control.
            if ( _panel != null )
            {
                _panel.Owner = null;
            }

            base.OnApplyTemplate();

            // A part that is missing or of another type comes back null through the 'as' cast.
            OverflowArea = GetTemplateChild( "OverflowArea" ) as FrameworkElement;
            ContentArea = GetTemplateChild( "ContentArea" ) as ContentControl;
            _panel = GetTemplateChild( "Panel" ) as OverflowContentPanel;

            if ( _panel != null )
            {
                _panel.Owner = this;
            }
        }
    }
}
