/*
 * Code-behind for a field of vertically stacked radio buttons; it only loads the control's markup
 * through InitializeComponent and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class VerticalRadioButtonField : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public VerticalRadioButtonField( )
        {
            InitializeComponent( );
        }
        #endregion

    }
}
