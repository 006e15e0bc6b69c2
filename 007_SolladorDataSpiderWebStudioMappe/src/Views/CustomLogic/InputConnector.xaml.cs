/*
 * User control whose Length is an ellipse's width plus a line's end X.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
    public partial class InputConnector : UserControl
    {
        public InputConnector()
        {
            InitializeComponent();
        }

        public double Length
        {
            get { return Ellipse.Width + Line.X2; }
            // Example: with an ellipse 10 wide, setting Length to 50 sets X2 to 40.
            set { Line.X2 = value - Ellipse.Width; }
        }
    }
}
