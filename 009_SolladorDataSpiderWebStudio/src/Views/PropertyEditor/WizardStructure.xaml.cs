/*
 * Code-behind for a wizard layout control; it only loads the control's markup through
 * InitializeComponent and defines no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class WizardStructure : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public WizardStructure( )
        {
            InitializeComponent( );
        }

        #endregion
    }
}
