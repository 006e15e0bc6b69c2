/*
 * Code-behind for a time input control; it only loads the control's markup through
 * InitializeComponent and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class TimeField : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TimeField( )
        {
            InitializeComponent( );
        }

        #endregion
    }
}
