/*
 * Exposes localized strings for the dock manager's commands and menus as instance properties, so
 * they can be bound to from markup. Each getter calls SRDock.GetString with a key identical to the
 * property name on every read, and no value is cached.
 */
using System.Text;

namespace Infragistics.Controls.Layouts
{
    public class XamDockManagerLocalizedStrings
    {
		public string FloatCommandString { get { return SRDock.GetString("FloatCommandString"); } }
		public string DockCommandString { get { return SRDock.GetString("DockCommandString"); } }
		public string HideCommandString { get { return SRDock.GetString("HideCommandString"); } }
		public string AutoHideCommandString { get { return SRDock.GetString("AutoHideCommandString"); } }
		public string MaximizeCommandString { get { return SRDock.GetString("MaximizeCommandString"); } }
		public string RestoreCommandString { get { return SRDock.GetString("RestoreCommandString"); } }
		public string CloseCommandString { get { return SRDock.GetString("CloseCommandString"); } }
		public string WindowPositionCommandString { get { return SRDock.GetString("WindowPositionCommandString"); } }
		public string ActiveToolWindowsString { get { return SRDock.GetString("ActiveToolWindowsString"); } }

		/// <summary>
		/// These entries serve the document-tab menus and follow the same one-key-per-property
		/// pattern.
		/// </summary>
		public string DockAsTabbedDocumentString { get { return SRDock.GetString("DockAsTabbedDocumentString"); } }
		public string NewHorizontalTabGroupString { get { return SRDock.GetString("NewHorizontalTabGroupString"); } }
		public string NewVerticalTabGroupString { get { return SRDock.GetString("NewVerticalTabGroupString"); } }
		public string MoveToNextTabGroupString { get { return SRDock.GetString("MoveToNextTabGroupString"); } }
		public string MoveToPreviousTabGroupString { get { return SRDock.GetString("MoveToPreviousTabGroupString"); } }
		public string CloseString { get { return SRDock.GetString("CloseString"); } }
		public string CloseAllButThisString { get { return SRDock.GetString("CloseAllButThisString"); } }
		public string ActiveFilesString { get { return SRDock.GetString("ActiveFilesString"); } }
	}
}
