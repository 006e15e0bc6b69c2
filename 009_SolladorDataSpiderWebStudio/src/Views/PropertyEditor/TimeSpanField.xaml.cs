/*
 * A time span input control whose hours, minutes, seconds and milliseconds labels switch between
 * two styles kept in the control's own resources. Setting UseSmallLabelStyle, in code or by
 * binding, goes through the dependency property. The property's change callback picks
 * SmallLabelStyle for true or DefaultLabelStyle for false and applies it to all four labels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class TimeSpanField : UserControl
    {
        #region Dependency Property

        /// <summary>
        /// dependency property instance of UseSmallLabelStyle.
        /// </summary>
        public static readonly DependencyProperty UseSmallLabelStyleProperty =
            DependencyProperty.Register( "UseSmallLabelStyle", typeof( bool ), typeof( TimeSpanField ), new PropertyMetadata( false, OnUseSmallLabelStyleChanged ) );

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TimeSpanField( )
        {
            InitializeComponent( );
        }

        #endregion

        #region Public Properties...

        /// <summary>
        /// Gets or sets whether to use small label style or not.
        /// </summary>
        public bool UseSmallLabelStyle {
            get { return ( bool )GetValue( UseSmallLabelStyleProperty ); }
            set { SetValue( UseSmallLabelStyleProperty, value ); }
        }

        #endregion

        #region Private Methods...

        /// <summary>
        /// WPF calls this only when the value actually changes, so with the default of false the
        /// labels keep their markup styles until the property is first set to true.
        /// </summary>
        private static void OnUseSmallLabelStyleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
            var timeSpanField = ( TimeSpanField )d;
            var useSmallLabelStyle = ( bool )e.NewValue;
            // Both keys must be present in this control's Resources; a missing key yields null,
            // which would then be set as the style of every label.
            var newStyle = useSmallLabelStyle
                ? ( Style )timeSpanField.Resources[ "SmallLabelStyle" ]
                : ( Style )timeSpanField.Resources[ "DefaultLabelStyle" ];

            timeSpanField.HoursLabel.Style = newStyle;
            timeSpanField.MinutesLabel.Style = newStyle;
            timeSpanField.SecondsLabel.Style = newStyle;
            timeSpanField.MillisLabel.Style = newStyle;
        }

        #endregion
    }
}
