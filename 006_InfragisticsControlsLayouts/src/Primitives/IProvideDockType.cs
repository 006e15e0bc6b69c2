/*
 * Drop target contract: a nullable dock type, owning pane, insert index and hover enter/leave
 * callbacks.
 */
namespace Infragistics.Controls.Layouts.Primitives
{
	public interface IProvideDockType
	{
        DockType? DockType { get; }
        PaneBase OwnerPane { get; }
        void OnMouseEnterDockType();
        void OnMouseLeaveDockType();
        int InsertIndex{ get; }
	}
}
