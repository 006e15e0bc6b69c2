/*
 * Server tools main panel; its code only loads the XAML layout.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public partial class DSServerMainPanel : UserControl
    {

        #region Ctor

        public DSServerMainPanel()
        {
            InitializeComponent();
        }

        #endregion

    }
}
