// Stands in for Infragistics' ItemSelectionType: how many items of a XamTree a click selects (one).
namespace Infragistics.Controls.Menus
{
    public enum ItemSelectionType
    {
        Single
    }
}
