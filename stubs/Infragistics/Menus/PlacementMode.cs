// Stands in for Infragistics' PlacementMode of a context menu: at the pointer (Relative) or at the
// offsets from the placement target (AbsolutePoint).
namespace Infragistics.Controls.Menus.Primitives
{
    public enum PlacementMode
    {
        Relative,
        AbsolutePoint
    }
}
