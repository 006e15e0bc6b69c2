// Stands in for Infragistics' NodeLayout: how a XamDataTree shows the items of one type (by
// TargetTypeName, or by Key naming the property that holds them): the ItemTemplate or the
// DisplayMemberPath text, and IsExpandedMemberPath kept in step with the node's expansion.
using System.Collections.ObjectModel;
using System.Windows;

namespace Infragistics.Controls.Menus
{
    public class NodeLayout : DependencyObject
    {
        public string Key { get; set; }

        public string TargetTypeName { get; set; }

        public string DisplayMemberPath { get; set; }

        public string IsExpandedMemberPath { get; set; }

        public DataTemplate ItemTemplate { get; set; }
    }

    public class NodeLayoutCollection : ObservableCollection<NodeLayout>
    {
    }
}
