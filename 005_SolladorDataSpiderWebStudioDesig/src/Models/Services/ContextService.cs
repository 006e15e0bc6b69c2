/*
 * Tracks the designer's current state: the script being edited or debugged, which single workspace
 * item is selected, the copied item and a lock flag, and raises a changed event carrying old and
 * new values when most of these change. Selection arrives from the selection service, whose
 * handler sends each selected model to the typed setter that matches it. Each of those setters
 * keeps exactly one of the four typed selections set and mirrors it into SelectedWorkspaceItem.
 * Removing the last workspace project clears every selection.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
	/// <summary>
	/// Event handlers are subscribed in the constructor and removed again in Dispose, so Dispose
	/// should be called to detach this service from the selection service and the workspace.
	/// </summary>
	public class ContextService : DesignerBaseService, IContextService
	{
		private readonly ISelectionService selectionService;

		private readonly WorkspaceModel workspace = new WorkspaceModel();

		private ScriptContent editingScript;
		private ScriptContent debuggingScript;

		private ProjectModel selectedProject;
		private ScriptModel selectedScript;
		private FolderModel selectedFolder;
		private VariableModel selectedVariable;

		private NamedObject selectedWorkspaceItem;
		private NamedObject copiedWorkspaceItem;

		private bool locked;

		/// <summary>
		/// Every handler starts as an empty delegate, so the setters can raise it without a null
		/// check, and Dispose can drop subscribers by resetting it.
		/// </summary>
		private ValueChangedEventHandler<ScriptContent> editingScriptChanged = delegate { };
		private ValueChangedEventHandler<ProjectModel> selectedProjectChanged = delegate { };
		private ValueChangedEventHandler<ScriptModel> selectedScriptChanged = delegate { };
		private ValueChangedEventHandler<FolderModel> selectedFolderChanged = delegate { };
		private ValueChangedEventHandler<VariableModel> selectedVariableChanged = delegate { };
		private ValueChangedEventHandler<NamedObject> selectedWorkspaceItemChanged = delegate { };
		private ValueChangedEventHandler<NamedObject> copiedWorkspaceItemChanged = delegate { };
		private ValueChangedEventHandler<bool> lockStateChanged = delegate { };

		public event ValueChangedEventHandler<ScriptContent> EditingScriptChanged
		{
			add { editingScriptChanged += value; }
			remove { editingScriptChanged -= value; }
		}

		public event ValueChangedEventHandler<ProjectModel> SelectedProjectChanged
		{
			add { selectedProjectChanged += value; }
			remove { selectedProjectChanged -= value; }
		}

		public event ValueChangedEventHandler<ScriptModel> SelectedScriptChanged
		{
			add { selectedScriptChanged += value; }
			remove { selectedScriptChanged -= value; }
		}

		public event ValueChangedEventHandler<FolderModel> SelectedFolderChanged
		{
			add { selectedFolderChanged += value; }
			remove { selectedFolderChanged -= value; }
		}

		public event ValueChangedEventHandler<VariableModel> SelectedVariableChanged
		{
			add { selectedVariableChanged += value; }
			remove { selectedVariableChanged -= value; }
		}

		public event ValueChangedEventHandler<NamedObject> SelectedWorkspaceItemChanged
		{
			add { selectedWorkspaceItemChanged += value; }
			remove { selectedWorkspaceItemChanged -= value; }
		}

		public event ValueChangedEventHandler<NamedObject> CopiedWorkspaceItemChanged
		{
			add { copiedWorkspaceItemChanged += value; }
			remove { copiedWorkspaceItemChanged -= value; }
		}

		public event ValueChangedEventHandler<bool> LockStateChanged
		{
			add { lockStateChanged += value; }
			remove { lockStateChanged -= value; }
		}

		public ContextService(DesignerContext context, ISelectionService selectionService) : base(context)
		{
			// Fails fast on a missing selection service, because the next line subscribes to it.
			Assert.NotNull(selectionService, "SelectionService");
			this.selectionService = selectionService;
			this.selectionService.Selected += OnSelectionServiceSelected;

			// Watches project removal so selections do not outlive an emptied workspace.
			workspace.Projects.ChildModelRemoved += OnWorkspaceProjectsRemoved;
		}

		/// <summary>
		/// Clears selections, unsubscribes from both sources and replaces every handler with an
		/// empty delegate, so any later setter call raises no events to former subscribers.
		/// </summary>
		public void Dispose()
		{
			editingScript = null;
			selectedProject = null;
			selectedScript = null;
			selectedFolder = null;
			selectedVariable = null;
			selectedWorkspaceItem = null;

			workspace.Projects.ChildModelRemoved -= OnWorkspaceProjectsRemoved;
			selectionService.Selected -= OnSelectionServiceSelected;

			editingScriptChanged = delegate { };
			selectedWorkspaceItemChanged = delegate { };
			selectedProjectChanged = delegate { };
			selectedFolderChanged = delegate { };
			selectedScriptChanged = delegate { };
			selectedVariableChanged = delegate { };
			copiedWorkspaceItemChanged = delegate { };
			lockStateChanged = delegate { };

			GC.SuppressFinalize(this);
		}

		public WorkspaceModel Workspace { get { return workspace; } }

		public ScriptContent EditingScript
		{
			get { return editingScript; }
			set
			{
				// Setting the same value again is a no-op and raises no event.
				if (editingScript == value)
					return;

				ScriptContent oldValue = editingScript;
				editingScript = value;
				editingScriptChanged(this, new ValueChangedEventArgs<ScriptContent>(oldValue, editingScript));
			}
		}

		/// <summary>
		/// Unlike EditingScript, changing this raises no event.
		/// </summary>
		public ScriptContent DebuggingScript
		{
			get { return debuggingScript; }
			set
			{
				if (debuggingScript == value)
					return;

				debuggingScript = value;
			}
		}

		public ProjectModel SelectedProject
		{
			get { return selectedProject; }
			// Only the selection handler and the project-removal handler call this setter.
			private set
			{
				if (selectedProject == value)
					return;

				ProjectModel oldValue = selectedProject;
				selectedProject = value;
				// The sibling selections are cleared through their fields, not their properties,
				// so their own changed events are not raised; a SelectedFolderChanged listener is
				// not told when a project selection replaces the folder.
				selectedFolder = null;
				selectedScript = null;
				selectedVariable = null;
				// SelectedWorkspaceItemChanged therefore fires before SelectedProjectChanged, and
				// a null project also clears the workspace item.
				SelectedWorkspaceItem = value;
				selectedProjectChanged(this, new ValueChangedEventArgs<ProjectModel>(oldValue, selectedProject));
			}
		}

		public ScriptModel SelectedScript
		{
			get { return selectedScript; }
			private set
			{
				if (selectedScript == value)
					return;

				ScriptModel oldValue = selectedScript;
				selectedScript = value;
				// Same pattern as SelectedProject: siblings are cleared silently, then the
				// workspace item and this event follow in that order.
				selectedProject = null;
				selectedFolder = null;
				selectedVariable = null;
				SelectedWorkspaceItem = value;
				selectedScriptChanged(this, new ValueChangedEventArgs<ScriptModel>(oldValue, selectedScript));
			}
		}

		public FolderModel SelectedFolder
		{
			get { return selectedFolder; }
			private set
			{
				if (selectedFolder == value)
					return;

				FolderModel oldValue = selectedFolder;
				selectedFolder = value;
				selectedProject = null;
				selectedScript = null;
				selectedVariable = null;
				SelectedWorkspaceItem = value;
				selectedFolderChanged(this, new ValueChangedEventArgs<FolderModel>(oldValue, selectedFolder));
			}
		}

		public VariableModel SelectedVariable
		{
			get { return selectedVariable; }
			private set
			{
				if (selectedVariable == value)
					return;

				VariableModel oldValue = selectedVariable;
				selectedVariable = value;
				selectedProject = null;
				selectedFolder = null;
				selectedScript = null;
				SelectedWorkspaceItem = value;
				selectedVariableChanged(this, new ValueChangedEventArgs<VariableModel>(oldValue, selectedVariable));
			}
		}

		public NamedObject SelectedWorkspaceItem
		{
			get { return selectedWorkspaceItem; }
			private set
			{
				// The typed setters reach here after their own equality check, so the event fires
				// at most once per selection change.
				if (selectedWorkspaceItem == value)
					return;

				NamedObject oldValue = selectedWorkspaceItem;
				selectedWorkspaceItem = value;
				selectedWorkspaceItemChanged(this, new ValueChangedEventArgs<NamedObject>(oldValue, selectedWorkspaceItem));
			}
		}

		public NamedObject CopiedWorkspaceItem
		{
			get { return copiedWorkspaceItem; }
			// Independent of selection: changing it leaves all four typed selections alone.
			set
			{
				if (copiedWorkspaceItem == value)
					return;

				NamedObject oldValue = copiedWorkspaceItem;
				copiedWorkspaceItem = value;
				copiedWorkspaceItemChanged(this, new ValueChangedEventArgs<NamedObject>(oldValue, copiedWorkspaceItem));
			}
		}

		public bool IsLocked
		{
			get { return locked; }
			// Raises LockStateChanged only on a real transition, for example false to true, with
			// old false and new true.
			set
			{
				if (locked == value)
					return;

				bool oldValue = locked;
				locked = value;
				lockStateChanged(this, new ValueChangedEventArgs<bool>(oldValue, locked));
			}
		}

		/// <summary>
		/// A plain flag with no change event.
		/// </summary>
		public bool IsPasting { get; set; }

		private void OnWorkspaceProjectsRemoved(object sender, ContainerModelEventArgs<ProjectModel> containerModelEventArgs)
		{
			// Runs only when the removal leaves no projects; removing one of three projects keeps
			// the selection.
			if (workspace.Projects.ChildCount != 0)
				return;

			// Only the setter for the kind currently selected does anything. If a script is
			// selected, SelectedProject is already null and returns at once, then SelectedScript
			// clears it, nulls the workspace item and raises its event, and the later calls see
			// null and return.
			SelectedProject = null;
			SelectedScript = null;
			SelectedFolder = null;
			SelectedVariable = null;
			SelectedWorkspaceItem = null;
		}

		/// <summary>
		/// A null new value or a DataModel of any other type matches no branch and leaves the
		/// current selection unchanged.
		/// </summary>
		private void OnSelectionServiceSelected(object sender, ValueChangedEventArgs<DataModel> valueChangedEventArgs)
		{
			DataModel selected = valueChangedEventArgs.NewValue;
			if (selected is ProjectModel)
			{
				SelectedProject = (ProjectModel) selected;
			}
			else if (selected is ScriptModel)
			{
				SelectedScript = (ScriptModel) selected;
			}
			else if (selected is FolderModel)
			{
				SelectedFolder = (FolderModel) selected;
			}
			else if (selected is VariableModel)
			{
				SelectedVariable = (VariableModel) selected;
			}
		}
	}
}
