// Stands in for Infragistics' XamComboEditor: a drop-down list to pick one item from its ItemsSource.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Editors
{
    public class XamComboEditor : ComboBox
    {
        public static readonly DependencyProperty AllowMultipleSelectionProperty = DependencyProperty.Register(
            "AllowMultipleSelection", typeof(bool), typeof(XamComboEditor), new PropertyMetadata(false));

        /// <summary>Whether several items may be picked at once; this stand-in keeps to one, as its callers ask.</summary>
        public bool AllowMultipleSelection
        {
            get { return (bool)GetValue(AllowMultipleSelectionProperty); }
            set { SetValue(AllowMultipleSelectionProperty, value); }
        }
    }
}
