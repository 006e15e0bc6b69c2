/*
 * Keeps one project's metadata fields, its scripts and folders, and the flags derived from them in
 * step as children are added, removed, renamed, reordered or flagged. Initialize registers each of
 * the nineteen field objects with the base model, hooks the two child containers and builds the
 * custom-logic-definitions object by reflection from a type resolved by name. A move renumbers the
 * script Index values of the affected siblings, places folders in the Folders container relative
 * to their sibling folders, gives the item a unique name under its new parent, then marks the
 * parents modified and raises FolderStructureChanged once per parent touched. When a script or
 * folder becomes modified, its ancestor folders and the project are marked too, and clearing the
 * project's modified flag clears it on every child. Copies pick a free name and pass the work to
 * the workspace service, reporting only an exception to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Project
{
    /// <summary>
    /// Projects sort by Name through CompareTo and print as their Name; every field object below is
    /// registered with the base model in Initialize under its Key name.
    /// </summary>
    public class ProjectModel : DataModel, NamedObject, IComparable<ProjectModel>
    {
        /// <summary>
        /// Builds a project with no ID by chaining to the two-argument constructor, which does all
        /// the setup.
        /// </summary>
        public ProjectModel(DesignerContext context)
            : this(context, null)
        {
        }

        /// <summary>
        /// Asserted non-null in the constructor; exposed unchanged through DesignerContext.
        /// </summary>
        private readonly DesignerContext context;
        /// <summary>
        /// Looked up once from the context at construction; only the copy methods use it.
        /// </summary>
        private readonly IWorkspaceService workspaceService;

        private readonly StringField name = new StringField(KeyName, "");
        private readonly StringField repositoryPath = new StringField(KeyRepositoryPath, "");
        /// <summary>
        /// Holds an instance of the reflected custom-logic-definitions type as a plain object;
        /// Initialize creates it and the CustomLogicDefinitionsExpression setter replaces it.
        /// </summary>
        private readonly ModelReferenceField customLogicDefinitions = new ModelReferenceField(KeyCustomLogicDefinitions);
        private readonly StringField owner = new StringField(KeyOwner, "");
        private readonly LongField created = new LongField(KeyCreated, 0);
        private readonly LongField modified = new LongField(KeyModified, 0);
        private readonly BooleanField isShared = new BooleanField(KeyIsShared, false);
        private readonly StringField version = new StringField(KeyVersion, "");
        private readonly StringField description = new StringField(KeyDescription, "");
        private readonly StringField serviceName = new StringField(KeyServiceName, "");
        /// <summary>
        /// Aggregate over all scripts, kept by the listener that OnScriptAdded puts on each
        /// script's IsNotCommitted field.
        /// </summary>
        private readonly BooleanField isNotCommitted = new BooleanField(KeyIsNotCommitted, false);
        private readonly BooleanField isConflicting = new BooleanField(KeyIsConflicting, false);
        private readonly BooleanField isWritable = new BooleanField(KeyIsWritable, false);
        private readonly BooleanField hasServerProject = new BooleanField(KeyHasServerProject, false);
        private readonly BooleanField hasLocalProject = new BooleanField(KeyHasLocalProject, false);
        private readonly LongField localModified = new LongField(KeyLocalModified, 0);
        
        // Import/Export Specification Information Fields
        private readonly StringField specCompanyName = new StringField(KeySpecCompanyName, "");
        private readonly StringField specProjectName = new StringField(KeySpecProjectName, "");
        private readonly StringField specAuthorName = new StringField(KeySpecAuthorName, "");
        
        /// <summary>
        /// Keys under which the fields are registered; the custom-logic and Spec keys are lower
        /// camel case while the others are Pascal case, so match each one exactly when reading
        /// fields by name.
        /// </summary>
        public static readonly string KeyName = "Name";
        public static readonly string KeyRepositoryPath = "RepositoryPath";
        public static readonly string KeyOwner = "Owner";
        public static readonly string KeyCreated = "Created";
        public static readonly string KeyModified = "Modified";
        public static readonly string KeyIsShared = "IsShared";
        public static readonly string KeyVersion = "Version";
        public static readonly string KeyDescription = "Description";
        public static readonly string KeyServiceName = "ServiceName";
        public static readonly string KeyIsNotCommitted = "IsNotCommitted";
        public static readonly string KeyIsConflicting = "IsConflicting";
        public static readonly string KeyIsWritable = "IsWritable";
        public static readonly string KeyHasServerProject = "HasServerProject";
        public static readonly string KeyHasLocalProject = "HasLocalProject";
        public static readonly string KeyLocalModified = "LocalModified";
        
        public static readonly string KeyExtensions = "extensions";
        public static readonly string KeyCustomLogicDefinitions = "customLogicDefinitions";
        public static readonly string KeySpecCompanyName = "specCompanyName";
        public static readonly string KeySpecProjectName = "specProjectName";
        public static readonly string KeySpecAuthorName = "specAuthorName";


        /// <summary>
        /// Each event starts as an empty delegate so it can be raised without a null check;
        /// OnDispose resets all three the same way to drop subscribers.
        /// </summary>
        public event EventHandler<ProjectStatusChangeEventArgs> StatusChanged = delegate { };
        /// <summary>
        /// Not a registered field, so the base model doesn't track it; it changes only through the
        /// Status setter.
        /// </summary>
        private ProjectStatus status = 0;

        public event EventHandler<EventArgs<bool>> HasErrorChanged = delegate { };
        /// <summary>
        /// Also not a registered field; UpdateHasError derives it from the scripts' error flags.
        /// </summary>
        private bool hasError = false;

        /// <summary>
        /// Raised once per container whose layout changed: with only the project for the root, or
        /// with the project and the folder for that folder.
        /// </summary>
        public event EventHandler<FolderStructureChangeEventArgs> FolderStructureChanged = delegate { };

        /// <summary>
        /// Both containers hold items at every depth; nesting is carried by the slash-separated
        /// script Name and folder Path, from which ProjectModelUtil finds parents and children.
        /// </summary>
        private readonly ContainerModel<Script.ScriptModel> scripts = new ContainerModel<Script.ScriptModel>();
        private readonly ContainerModel<FolderModel> folders = new ContainerModel<FolderModel>();

        // These values are types for which a CLDD editor exists
        private static readonly Type CustomLogicDefinitionsType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic.CustomLogicDefinitions");
        /// <summary>
        /// Both types are resolved by full name across assemblies when the class is first used, so
        /// this class reaches them only through reflection.
        /// </summary>
        private static readonly Type CustomLogicDefinitionSerializerType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic.CustomLogicDefinitionSerializer");

        /// <summary>
        /// C# runs field initializers before base(id), so every field object already exists
        /// whenever the base model runs; context and workspaceService are set only after the base
        /// constructor returns.
        /// </summary>
        public ProjectModel(DesignerContext context, string id)
            : base(id)
        {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
            this.workspaceService = context.GetService<IWorkspaceService>();
        }

        /// <summary>
        /// Calls the base first, then registers the fields, wires the container handlers and builds
        /// the custom-logic object, which receives this project.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AddField(name);
            AddField(repositoryPath);
            AddField(owner);
            AddField(created);
            AddField(modified);
            AddField(isShared);
            AddField(version);
            AddField(description);
            AddField(serviceName);
            AddField(isNotCommitted);
            AddField(isConflicting);
            AddField(isWritable);
            AddField(hasServerProject);
            AddField(hasLocalProject);
            AddField(localModified);
            AddField(customLogicDefinitions);
            AddField(specCompanyName);
            AddField(specProjectName);
            AddField(specAuthorName);

            // Only a change to false cascades: it resets each script and folder, while
            // OnScriptModified and OnFolderModified ignore false, so the reset doesn't mark
            // anything again.
            ModifiedChanged += (s, e) =>
            {
                if (e.IsModified == false)
                {
                    foreach (var script in scripts)
                    {
                        script.IsModified = false;
                    }
                    foreach (var folder in folders)
                    {
                        folder.IsModified = false;
                    }
                }
            };
            // Removing runs while the item is still listed, so its slot among its siblings can be
            // found and later siblings renumbered; Removed then unhooks the item and recomputes
            // the flags.
            scripts.ChildModelAdded += OnScriptAdded;
            scripts.ChildModelRemoving += OnScriptRemoving;
            scripts.ChildModelRemoved += OnScriptRemoved;

            folders.ChildModelAdded += OnFolderModelAdded;
            folders.ChildModelRemoving += OnFolderModelRemoving;
            folders.ChildModelRemoved += OnFolderModelRemoved;

            // The resolved type must have a public constructor taking a ProjectModel;
            // GetConstructor returns null when there is none, and the Invoke call would then
            // throw.
            var constructor = CustomLogicDefinitionsType.GetConstructor(new [] { typeof(ProjectModel) });
            customLogicDefinitions.Value = constructor.Invoke(new object[] { this });
        }

        /// <summary>
        /// Disposes the base first, then swaps each event for an empty delegate so existing
        /// handlers are no longer called, then disposes both child containers.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();
            StatusChanged = delegate { };
            HasErrorChanged = delegate { };
            FolderStructureChanged = delegate { };

            scripts.Dispose();
            folders.Dispose();

            GC.SuppressFinalize(this);
        }

        public DesignerContext DesignerContext
        {
            get { return context; }
        }

        public string Name
        {
            get { return name.TypedValue; }
            set { name.Value = value; }
        }

        /// <summary>
        /// Bridges the reflected custom-logic object to a string: the getter calls a static
        /// Serialize method on the serializer type, the setter calls its static
        /// Deserialize(ProjectModel, string).
        /// </summary>
        public string CustomLogicDefinitionsExpression
        {
            get
            {
                // The method is looked up on every read, with the definitions type as its only
                // parameter.
                var method = CustomLogicDefinitionSerializerType.GetMethod("Serialize", new[] { CustomLogicDefinitionsType });
                return (String) method.Invoke(null, new object[] { customLogicDefinitions.Value });
            }
            set
            {
                // Deserialize builds a new definitions object bound to this project, which
                // replaces the field value rather than updating the old object.
                var method = CustomLogicDefinitionSerializerType.GetMethod("Deserialize", new[] { typeof(ProjectModel), typeof(String) });
                customLogicDefinitions.Value = method.Invoke(null, new object[] { this, value });
            }
        }

        /// <summary>
        /// Typed as object because the definitions type is known only at run time.
        /// </summary>
        public object CustomLogicDefinitions
        {
            get { return customLogicDefinitions.Value; }
        }

        /// <summary>
        /// StatusChanged fires only when the value actually differs, and carries this project with
        /// the new status.
        /// </summary>
        public ProjectStatus Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    this.status = value;
                    StatusChanged(this, new ProjectStatusChangeEventArgs(this, status));
                }
            }
        }

        public string RepositoryPath
        {
            get { return repositoryPath.TypedValue; }
            set { repositoryPath.Value = value; }
        }

        public string Owner
        {
            get { return owner.TypedValue; }
            set { owner.Value = value; }
        }

        public long Created
        {
            get { return created.TypedValue; }
            set { created.Value = value; }
        }

        public long Modified
        {
            get { return modified.TypedValue; }
            set { modified.Value = value; }
        }

        public bool IsShared
        {
            get { return isShared.TypedValue; }
            set { isShared.Value = value; }
        }

        public string Version
        {
            get { return version.TypedValue; }
            set { version.Value = value; }
        }

        public string Description
        {
            get { return description.TypedValue; }
            set { description.Value = value; }
        }

        public string ServiceName
        {
            get { return serviceName.TypedValue; }
            set { serviceName.Value = value; }
        }

        public bool IsNotCommitted
        {
            get { return isNotCommitted.TypedValue; }
            set { isNotCommitted.Value = value; }
        }

        public bool IsConflicting
        {
            get { return isConflicting.TypedValue; }
            set { isConflicting.Value = value; }
        }

        public bool IsWritable
        {
            get { return isWritable.TypedValue; }
            set { isWritable.Value = value; }
        }

        /// <summary>
        /// Unlike Status, this raises HasErrorChanged on every assignment, even when the value is
        /// unchanged, so each UpdateHasError call notifies listeners.
        /// </summary>
        public bool HasError
        {
            get { return hasError; }
            set
            {
                hasError = value;
                HasErrorChanged(this, new EventArgs<bool>(value));
            }
        }

        public bool HasServerProject
        {
            get { return hasServerProject.TypedValue; }
            set { hasServerProject.Value = value; }
        }

        public bool HasLocalProject
        {
            get { return hasLocalProject.TypedValue; }
            set { hasLocalProject.Value = value; }
        }

        public long LocalModified
        {
            get { return localModified.TypedValue; }
            set { localModified.Value = value; }
        }

        public string SpecCompanyName
        {
            get { return specCompanyName.TypedValue; }
            set { specCompanyName.Value = value; }
        }

        public string SpecProjectName
        {
            get { return specProjectName.TypedValue; }
            set { specProjectName.Value = value; }
        }

        public string SpecAuthorName
        {
            get { return specAuthorName.TypedValue; }
            set { specAuthorName.Value = value; }
        }

        public ContainerModel<Script.ScriptModel> Scripts
        {
            get { return scripts; }
        }

        public ContainerModel<FolderModel> Folders
        {
            get { return folders; }
        }

        /// <summary>
        /// Plain property, not a registered field, so the base model doesn't track it.
        /// </summary>
        public ProjectVersionInfo ConflictVersionInfo { get; set; }	// 동시 수정 상태에서 처리되어 있는 Version정보

        public override string ToString()
        {
            return Name;
        }

        #region IComparable<ProjectModel> Members

        /// <summary>
        /// Uses string.CompareTo on the names, which is culture-sensitive; a null other project
        /// throws.
        /// </summary>
        public int CompareTo(ProjectModel other)
        {
            return Name.CompareTo(other.Name);
        }

        #endregion

        /// <summary>
        /// A project that exists only locally can be deleted by any user; every other project,
        /// including one with neither flag set, needs the root user or a user whose Name equals
        /// Owner exactly.
        /// </summary>
        public bool CanDelete(DSUser user)
        {
            if (!HasServerProject && HasLocalProject)	// 로컬에만 존재하는프로젝트
            {
                return true;
            }
            else
            {
                return user.IsRoot || user.Name == Owner;
            }
        }

        /// <summary>
        /// Copies eleven values from the metadata; ServiceName, the commit, conflict and writable
        /// flags, the Spec fields, Status and HasError are left as they are.
        /// </summary>
        public void ApplyMetaData(ProjectMetaData projectMetaData)
        {
            Name = projectMetaData.Name;
            RepositoryPath = projectMetaData.RepositoryPath;
            Owner = projectMetaData.Owner;
            Created = projectMetaData.Created;
            Modified = projectMetaData.Modified;
            IsShared = projectMetaData.IsShared;
            Description = projectMetaData.Description;
            Version = projectMetaData.Version;
            HasServerProject = projectMetaData.HasServerProject;
            HasLocalProject = projectMetaData.HasLocalProject;
            LocalModified = projectMetaData.LocalModified;
        }

        /// <summary>
        /// Removes only folders; scripts stay in the project.
        /// </summary>
        public void ClearFolders()
        {
            List<FolderModel> list = new List<FolderModel>();
            list.AddRange(folders.Children);
            // Longest path first, so children go before parents: "a/b/c" (5 chars), then "a/b"
            // (3), then "a" (1). The removal handlers look up each item's parent folder, and this
            // order keeps that parent present while its child is removed.
            list.Sort((x, y) => y.Path.Length - x.Path.Length);
            foreach (var folder in list)
            {
                folders.Remove(folder);
            }
        }

        #region Move Methods

        /// <summary>
        /// toIndex is a slot among the root's children counted before the move; -1 means the end.
        /// </summary>
        public void MoveFolderToRoot(FolderModel folder, int toIndex = -1)
        {
            // The folder must belong to this project.
            if (folder.Project != this) throw new NotImplementedException();

            // A null parent means the folder sits at the root, so the move only reorders it there.
            FolderModel parentFolder = ProjectModelUtil.GetParentFolder(this, folder);
            if (parentFolder == null)
            {
                MoveFolder_RootToRoot(folder, toIndex);
                return;
            }
            MoveFolder_FolderToRoot(folder, parentFolder, toIndex);
        }

        /// <summary>
        /// Picks one of three paths by the folder's current parent: the root, the destination
        /// itself (a pure reorder) or another folder.
        /// </summary>
        public void MoveFolder(FolderModel folder, FolderModel moveTo, int toIndex = -1)
        {
            // The check compares the folder's project with the destination's project, not with
            // this one.
            if (folder.Project != moveTo.Project) throw new NotImplementedException();

            FolderModel parentFolder = ProjectModelUtil.GetParentFolder(this, folder);
            if (parentFolder == null)
            {
                MoveFolder_RootToFolder(folder, moveTo, toIndex);
                return;
            }
            if (parentFolder == moveTo)
            {
                MoveFolder_ToSameFolder(folder, moveTo, toIndex);
                return;
            }
            MoveFolder_FolderToFolder(folder, parentFolder, moveTo, toIndex);
        }

        /// <summary>
        /// Same dispatch as MoveFolderToRoot, but the script's own Index is set directly, because
        /// scripts keep an Index while folders take their order from the container.
        /// </summary>
        public void MoveScriptToRoot(Script.ScriptModel scriptModel, int toIndex = -1)
        {
            if (scriptModel.Project != this) throw new NotImplementedException();

            FolderModel parentFolder = ProjectModelUtil.GetParentFolder(this, scriptModel);
            if (parentFolder == null)
            {
                MoveScript_RootToRoot(scriptModel, toIndex);
                return;
            }
            MoveScript_FolderToRoot(scriptModel, parentFolder, toIndex);
        }

        /// <summary>
        /// Same three-way dispatch as MoveFolder, applied to a script.
        /// </summary>
        public void MoveScriptToFolder(Script.ScriptModel scriptModel, FolderModel moveTo, int toIndex = -1)
        {
            if (scriptModel.Project != moveTo.Project) throw new NotImplementedException();

            FolderModel parentFolder = ProjectModelUtil.GetParentFolder(this, scriptModel);
            if (parentFolder == null)
            {
                MoveScript_RootToFolder(scriptModel, moveTo, toIndex);
                return;
            }
            if (parentFolder == moveTo)
            {
                MoveScript_ToSameFolder(scriptModel, moveTo, toIndex);
                return;
            }
            MoveScript_FolderToFolder(scriptModel, parentFolder, moveTo, toIndex);
        }

        #endregion

        #region Copy Methods

        /// <summary>
        /// A null destination means the root.
        /// </summary>
        public void CopyFolderToRoot(FolderModel folderModel, Action<Exception> callback)
        {
            CopyFolder(folderModel, null, callback);
        }

        /// <summary>
        /// The source folder may belong to another project: its Project is passed as the source and
        /// this project as the destination.
        /// </summary>
        public void CopyFolder(FolderModel folderModel, FolderModel copyTo, Action<Exception> callback)
        {
            // Takes the last path segment, so "a/b" gives "b", and makes it unique among the
            // destination's current children.
            string oldName = folderModel.Path.Split('/').LastOf();
            string[] childNames = ProjectModelUtil.GetChildNames(this, copyTo);
            string newName = CreateNewName(oldName, childNames);
            // Unlike CopyScript, the name passed here has no parent path prefix; the copied folder
            // reaches the callback's lambda but is dropped, and only the exception goes on to the
            // caller.
            workspaceService.CopyFolderAsync(folderModel.Project, this, folderModel, copyTo, newName, (newFolder, exception) => callback(exception));
        }

        public void CopyScriptToRoot(Script.ScriptModel scriptModel, Action<Exception> callback)
        {
            CopyScript(scriptModel, null, callback);
        }

        /// <summary>
        /// Works like CopyFolder but copies by script ID and builds the full name with the parent
        /// path: copying "x/report" into folder "y" asks for "y/report" when that name is free.
        /// </summary>
        public void CopyScript(Script.ScriptModel scriptModel, FolderModel copyTo, Action<Exception> callback)
        {
            string oldName = scriptModel.Name.Split('/').LastOf();
            string parentFolderPath = copyTo == null ? "" : copyTo.Path;
            string[] childNames = ProjectModelUtil.GetChildNames(this, copyTo);
            string newName = CreateNewName(oldName, childNames, parentFolderPath);
            // The copy gets ScriptModel.IndexDefaultValue rather than a computed slot.
            workspaceService.CopyScriptAsync(scriptModel.Project, this, scriptModel.ID, newName, ScriptModel.IndexDefaultValue, (script, exeption) => callback(exeption));
        }

        #endregion
        #region Move Methods

        // root -> root
        private void MoveFolder_RootToRoot(FolderModel folder, int toIndex)
        {
            // The folder's own flag is saved so that, if it was clean before, it is cleared again
            // after the move; the move is recorded on the containers instead.
            bool isModified = folder.IsModified;

            // Root children in display order, scripts and folders mixed, taken before anything
            // moves so the index arithmetic uses the old layout.
            var children = ProjectModelUtil.GetChildren(this, null);
            int formerIndex = GetFolderIndex(folder, children);
            ResetScriptIndex_ItemMoved(children, formerIndex, toIndex);
            // Turns the display slot into a position in the Folders container, which orders
            // folders only.
            int targetIndex = CalcMoveFolderTargetIndex(children, toIndex);
            Folders.MoveTo(targetIndex, folder);

            if (!isModified)
            {
                folder.IsModified = false;
            }

            // The root has no folder model, so only the project is flagged.
            IsModified = true;
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
        }

        // folder -> root
        private void MoveFolder_FolderToRoot(FolderModel folder, FolderModel moveFrom, int toIndex)
        {
            // Both child lists are snapshots taken before the rename and the move, so the indexes
            // refer to the layout before the move.
            bool isModified = folder.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, moveFrom);
            var moveToChildren = ProjectModelUtil.GetChildren(this, null);
            int formerIndex = GetFolderIndex(folder, moveFromChildren);

            // Closes the gap in the old parent, then opens one at toIndex in the root; a negative
            // toIndex means append, so nothing is shifted.
            ResetScriptIndex_ItemDeleted(moveFromChildren, formerIndex);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            int targetIndex = CalcMoveFolderTargetIndex(moveToChildren, toIndex);
            // Renaming happens before MoveTo, making the leaf name unique among the root's current
            // children and dropping the old parent prefix.
            RenameFolder(folder);
            Folders.MoveTo(targetIndex, folder);

            if (!isModified)
            {
                folder.IsModified = false;
            }

            // Only the old parent's layout changed among folders.
            moveFrom.IsModified = true;
            IsModified = true;
            // An erroring folder leaving moveFrom may have been its only error, so moveFrom is
            // recomputed from its remaining children rather than set.
            if (folder.HasError)
            {
                UpdateFolderHasError(moveFrom, false);
            }

            // The old parent is announced first, then the root.
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveFrom));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
        }

        // root -> folder
        private void MoveFolder_RootToFolder(FolderModel folder, FolderModel moveTo, int toIndex)
        {
            // Same steps as folder-to-root, but the target slot and the new name are computed
            // relative to moveTo.
            bool isModified = folder.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, null);
            var moveToChildren = ProjectModelUtil.GetChildren(this, moveTo);
            int formerIndex = GetFolderIndex(folder, moveFromChildren);

            ResetScriptIndex_ItemDeleted(moveFromChildren, formerIndex);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            // This overload falls back to just after moveTo itself when moveTo has no child
            // folders.
            int targetIndex = CalcMoveFolderTargetIndex(moveTo, moveToChildren, toIndex);
            RenameFolder(folder, moveTo);
            Folders.MoveTo(targetIndex, folder);

            if (!isModified)
            {
                folder.IsModified = false;
            }

            IsModified = true;
            moveTo.IsModified = true;
            if (folder.HasError)
            {
                // The folder's error is pushed onto moveTo and then onto each ancestor without
                // rechecking their children.
                UpdateFolderHasError(moveTo, true);
            }

            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        // folder -> same folder
        private void MoveFolder_ToSameFolder(FolderModel folder, FolderModel moveTo, int toIndex)
        {
            // The parent doesn't change, so no rename is needed and only moveTo's layout is
            // announced.
            bool isModified = folder.IsModified;

            var children = ProjectModelUtil.GetChildren(this, moveTo);
            int formerIndex = GetFolderIndex(folder, children);
            ResetScriptIndex_ItemMoved(children, formerIndex, toIndex);
            // The children snapshot still includes the moved folder, so the search for the next
            // sibling folder can land on the folder itself.
            int targetIndex = CalcMoveFolderTargetIndex(moveTo, children, toIndex);
            Folders.MoveTo(targetIndex, folder);

            if (!isModified)
            {
                folder.IsModified = false;
            }

            moveTo.IsModified = true;
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        // folder -> folder
        private void MoveFolder_FolderToFolder(FolderModel folder, FolderModel moveFrom, FolderModel moveTo, int toIndex)
        {
            // Combines both cases above: the old parent is recomputed for errors and the new one
            // is forced to true.
            bool isModified = folder.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, moveFrom);
            var moveToChildren = ProjectModelUtil.GetChildren(this, moveTo);
            int formerIndex = GetFolderIndex(folder, moveFromChildren);

            ResetScriptIndex_ItemDeleted(moveFromChildren, formerIndex);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            int targetIndex = CalcMoveFolderTargetIndex(moveTo, moveToChildren, toIndex);
            RenameFolder(folder, moveTo);
            Folders.MoveTo(targetIndex, folder);

            if (!isModified)
            {
                folder.IsModified = false;
            }

            moveFrom.IsModified = true;
            moveTo.IsModified = true;
            if (folder.HasError)
            {
                UpdateFolderHasError(moveFrom, false);
                UpdateFolderHasError(moveTo, true);
            }

            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveFrom));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        /// <summary>
        /// Matches by reference, not by path.
        /// </summary>
        private static int GetFolderIndex(FolderModel folder, Sollador.DataSpider.Framework.DataObjects.DataModel[] children)
        {
            for (int i = 0; i < children.Length; i++)
            {
                var child = children[i];
                if (child == folder)
                {
                    return i;
                }
            }
            // Reached when ProjectModelUtil's parent lookup and its child listing disagree about
            // where the folder sits.
            throw new InvalidOperationException("Folder not found. folder path: " + folder.Path);
        }

        /// <summary>
        /// Maps a display slot among root children to a position in the Folders container: the
        /// moved folder goes just before the first sibling folder found at or after toIndex.
        /// Example: children [S, F1, S, F2] with toIndex 2 finds F2 and returns
        /// Folders.IndexOf(F2).
        /// </summary>
        private int CalcMoveFolderTargetIndex(DataModel[] children, int toIndex)
        {
            // Sibling folders in display order; scripts are skipped because they don't live in the
            // Folders container.
            var folders = new List<FolderModel>(children.Where(obj => (obj is FolderModel)).Cast<FolderModel>());
            if (folders.Count <= 0)
            {
                return this.Folders.ChildCount;     // 폴더 없음
            }

            // An out-of-range or negative toIndex, such as 5 with four children, means after the
            // last sibling folder: IndexOf(F2)+1 in the example. That is directly after that
            // folder's own entry.
            if (toIndex < 0 || toIndex >= children.Length)
            {
                return this.Folders.IndexOf(folders.Last()) + 1;     // 지정 인덱스 초과, 마지막 폴더 번호 +1
            }
            FolderModel folder = null;
            // Scans forward from the slot; when only scripts follow, folder stays null and the
            // fallback below applies.
            for (int i = toIndex; i < children.Length; i++)
            {
                if (children[i] is FolderModel)
                {
                    folder = (FolderModel)children[i];
                    break;
                }
            }
            if (folder == null)
            {
                return this.Folders.IndexOf(folders.Last()) + 1;     // 지정 인덱스 이후 폴더 없음, 마지막 폴더 번호 +1
            }
            return this.Folders.IndexOf(folder);
        }

        /// <summary>
        /// Same mapping for children of moveTo; it differs only when moveTo has no child folders.
        /// </summary>
        private int CalcMoveFolderTargetIndex(FolderModel moveTo, DataModel[] children, int toIndex)
        {
            var folders = new List<FolderModel>(children.Where(obj => (obj is FolderModel)).Cast<FolderModel>());
            if (folders.Count <= 0)
            {
                // With no sibling folders the moved folder goes directly after its new parent's
                // entry.
                return this.Folders.IndexOf(moveTo) + 1;     // 폴더 없음, 부모폴더 번호 +1
            }

            if (toIndex < 0 || toIndex >= children.Length)
            {
                return this.Folders.IndexOf(folders.Last()) + 1;     // 지정 인덱스 초과, 마지막 폴더 번호 +1
            }
            FolderModel folder = null;
            for (int i = toIndex; i < children.Length; i++)
            {
                if (children[i] is FolderModel)
                {
                    folder = (FolderModel)children[i];
                    break;
                }
            }
            if (folder == null)
            {
                return this.Folders.IndexOf(folders.Last()) + 1;     // 지정 인덱스 이후 폴더 없음, 마지막 폴더 번호 +1
            }
            return this.Folders.IndexOf(folder);
        }

        // script root -> root
        private void MoveScript_RootToRoot(Script.ScriptModel scriptModel, int toIndex = -1)
        {
            // Assumes the script's Index equals its position in the children snapshot.
            bool isModified = scriptModel.IsModified;

            var children = ProjectModelUtil.GetChildren(this, null);
            // Shifts the scripts between the old and new slots first, then sets this script's own
            // Index below.
            ResetScriptIndex_ItemMoved(children, scriptModel.Index, toIndex);
            // Example with five children: moving to the end (-1) gives Index 4, which is length -
            // 1 because the script's own slot is already counted.
            if (toIndex < 0)
            {
                scriptModel.Index = children.Length - 1;
            }
            else
            {
                // Moving down closes the old slot first, so from 1 to toIndex 4 the script lands
                // on 3; moving up, from 3 to 1, it takes 1 and the scripts at 1 and 2 move to 2
                // and 3.
                if (scriptModel.Index < toIndex)
                {
                    scriptModel.Index = toIndex - 1;
                }
                else
                {
                    scriptModel.Index = toIndex;
                }
            }

            if (!isModified)
            {
                scriptModel.IsModified = false;
            }

            IsModified = true;
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
        }

        // script folder -> root
        private void MoveScript_FolderToRoot(Script.ScriptModel scriptModel, FolderModel moveFrom, int toIndex = -1)
        {
            // The dispatcher passes the parent it found, so this is only a guard.
            if (moveFrom == null)
                throw new ArgumentNullException("moveFrom", "moveFrom is null");

            bool isModified = scriptModel.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, moveFrom);
            var moveToChildren = ProjectModelUtil.GetChildren(this, null);

            ResetScriptIndex_ItemDeleted(moveFromChildren, scriptModel.Index);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            // A negative toIndex appends: with three root children the script gets Index 3, the
            // count before it arrives.
            scriptModel.Index = (toIndex >= 0) ? toIndex : moveToChildren.Length;
            // The leaf name is made unique among the root's children and loses the old folder
            // prefix, for example "a/s" becomes "s".
            RenameScript(scriptModel);

            if (!isModified)
            {
                scriptModel.IsModified = false;
            }

            moveFrom.IsModified = true;
            if (scriptModel.HasError)
            {
                UpdateFolderHasError(moveFrom, false);
            }

            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveFrom));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
        }

        // script root -> folder
        private void MoveScript_RootToFolder(Script.ScriptModel scriptModel, FolderModel moveTo, int toIndex)
        {
            // The root has no folder model, so on the source side only the index shift is needed.
            bool isModified = scriptModel.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, null);
            var moveToChildren = ProjectModelUtil.GetChildren(this, moveTo);

            ResetScriptIndex_ItemDeleted(moveFromChildren, scriptModel.Index);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            // The name is recomputed after the index, giving moveTo's path plus a leaf name unique
            // among moveTo's children.
            scriptModel.Index = (toIndex >= 0) ? toIndex : moveToChildren.Length;
            RenameScript(scriptModel, moveTo);

            if (!isModified)
            {
                scriptModel.IsModified = false;
            }

            if (scriptModel.HasError)
            {
                UpdateFolderHasError(moveTo, true);
            }

            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        // script folder -> same folder
        private void MoveScript_ToSameFolder(Script.ScriptModel scriptModel, FolderModel moveTo, int toIndex)
        {
            // Same arithmetic as root-to-root, applied within one folder.
            bool isModified = scriptModel.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, moveTo);
            // The script is still in this snapshot, so its old slot is counted, which is why the
            // end position is length - 1.
            ResetScriptIndex_ItemMoved(moveFromChildren, scriptModel.Index, toIndex);
            if (toIndex < 0)
            {
                scriptModel.Index = moveFromChildren.Length - 1;
            }
            else
            {
                if (scriptModel.Index < toIndex)
                {
                    scriptModel.Index = toIndex - 1;
                }
                else
                {
                    scriptModel.Index = toIndex;
                }
            }

            if (!isModified)
            {
                scriptModel.IsModified = false;
            }

            moveTo.IsModified = true;
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        // script folder -> folder
        private void MoveScript_FolderToFolder(Script.ScriptModel scriptModel, FolderModel moveFrom, FolderModel moveTo, int toIndex)
        {
            if (moveFrom == null)
                throw new ArgumentNullException("moveFrom", "moveFrom is null");

            bool isModified = scriptModel.IsModified;

            var moveFromChildren = ProjectModelUtil.GetChildren(this, moveFrom);
            var moveToChildren = ProjectModelUtil.GetChildren(this, moveTo);

            // The script's old slot closes in moveFrom and a slot opens at toIndex in moveTo
            // before its own Index is set.
            ResetScriptIndex_ItemDeleted(moveFromChildren, scriptModel.Index);
            ResetScriptIndex_ItemInserted(moveToChildren, toIndex);
            scriptModel.Index = (toIndex >= 0) ? toIndex : moveToChildren.Length;
            RenameScript(scriptModel, moveTo);

            if (!isModified)
            {
                scriptModel.IsModified = false;
            }

            // An erroring script leaving moveFrom gets moveFrom recomputed from its remaining
            // children, while moveTo and its ancestors are forced to true.
            moveFrom.IsModified = true;
            if (scriptModel.HasError)
            {
                UpdateFolderHasError(moveFrom, false);
                UpdateFolderHasError(moveTo, true);
            }

            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveFrom));
            FolderStructureChanged(this, new FolderStructureChangeEventArgs(this, moveTo));
        }

        #region 인덱스 관련 Utility methods

        /// <summary>
        /// Only scripts are renumbered; folders are skipped but still take up slots. toIndex is the
        /// slot before which the item goes, counted in the list before the move.
        /// </summary>
        private static void ResetScriptIndex_ItemMoved(DataModel[] children, int fromIndex, int toIndex)
        {
            // A negative target means the end of the list.
            if (toIndex < 0)
            {
                toIndex = children.Length;
            }
            // Moving down: the items after the old slot, up to but not including toIndex, move up
            // by one. With [A0, B1, F, C3], moving from 0 to 3 gives B index 0, skips the folder
            // and leaves C at 3.
            if (fromIndex < toIndex)
            {
                for (int i = fromIndex + 1; i < toIndex; i++)
                {
                    if (children[i] is ScriptModel)
                    {
                        ((ScriptModel)children[i]).Index = i - 1;
                    }
                }
            }
            else if (toIndex < fromIndex)
            {
                // Moving up: the items from toIndex up to the old slot move down by one.
                for (int i = toIndex; i < fromIndex; i++)
                {
                    if (children[i] is ScriptModel)
                    {
                        ((ScriptModel)children[i]).Index = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Every script after the removed slot moves up by one: [S0, F1, S2] with slot 1 removed
        /// gives S2 index 1.
        /// </summary>
        private static void ResetScriptIndex_ItemDeleted(DataModel[] children, int deletedItemIndex)
        {
            // A negative slot, such as -1 from Array.IndexOf when the item isn't listed, changes
            // nothing.
            if (deletedItemIndex < 0)
            {
                return;
            }
            for (int i = deletedItemIndex + 1; i < children.Length; i++)
            {
                if (children[i] is ScriptModel)
                {
                    ((ScriptModel)children[i]).Index = i - 1;
                }
            }
        }

        /// <summary>
        /// Every script at or after the insert slot moves down by one: inserting at 0 into [S0, S1]
        /// gives them 1 and 2.
        /// </summary>
        private static void ResetScriptIndex_ItemInserted(DataModel[] children, int insertedItemIndex)
        {
            if (insertedItemIndex < 0)
            {
                return;
            }
            // A negative slot means append, so the early return above leaves every sibling where
            // it is.
            for (int i = insertedItemIndex; i < children.Length; i++)
            {
                if (children[i] is ScriptModel)
                {
                    ((ScriptModel)children[i]).Index = i + 1;
                }
            }
        }

        #endregion
        #endregion

        #region 이름관련 Utility methods

        /// <summary>
        /// Keeps the last path segment and makes it unique among the new parent's children before
        /// the folder arrives: "a/b" moved to the root becomes "b", moved into "c" becomes "c/b"
        /// when free.
        /// </summary>
        private void RenameFolder(FolderModel folderModel, FolderModel parentFolder = null)
        {
            string oldName = folderModel.Path.Split('/').LastOf();
            string parentFolderPath = parentFolder == null ? "" : parentFolder.Path;
            string[] childNames = ProjectModelUtil.GetChildNames(this, parentFolder);
            // This sets only the folder's own Path.
            folderModel.Path = CreateNewName(oldName, childNames, parentFolderPath);
        }

        private void RenameScript(ScriptModel scriptModel, FolderModel parentFolder = null)
        {
            string oldName = scriptModel.Name.Split('/').LastOf();
            string parentFolderPath = parentFolder == null ? "" : parentFolder.Path;
            string[] childNames = ProjectModelUtil.GetChildNames(this, parentFolder);
            scriptModel.Name = CreateNewName(oldName, childNames, parentFolderPath);
        }

        /// <summary>
        /// The unique leaf name comes from a NamingManager given the sibling names; only the parent
        /// prefix is added here.
        /// </summary>
        private static string CreateNewName(string name, string[] otherNames, string parentFolderPath = null)
        {
            // A null or empty parent path means the root, so no slash is added.
            string prefix = String.IsNullOrEmpty(parentFolderPath) ? "" : parentFolderPath + "/";
            string postfix = new NamingManager(otherNames).NewName(name);
            return prefix + postfix;
        }

        #endregion
        #region 트리 구조 변경 Utility methods

        /// <summary>
        /// Marks the ancestors of path, not the item at path: for "a/b/c" it marks "a/b", then
        /// recurses to mark "a", and stops at the first parent path that matches no folder.
        /// </summary>
        private void SetParentFolderModified(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            // The guard after this line checks the original path, not parentPath; the lookup below
            // is what ends the walk.
            string parentPath = ProjectModelUtil.GetParentFolderPath(path);
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            // Searches the flat container by exact path; duplicate paths would resolve to the
            // first match.
            FolderModel parent = folders.Children.FirstOrDefault(f => f.Path == parentPath);
            if (parent == null)
            {
                return;
            }
            parent.IsModified = true;
            // Recursing with the parent's path climbs one level per call.
            SetParentFolderModified(parentPath);
        }

        /// <summary>
        /// Finds the folder directly containing path and hands it to UpdateFolderHasError; the two
        /// methods call each other, one level per round, up to the root.
        /// </summary>
        private void UpdateParentFolderHasError(string path, bool hasError)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            string parentPath = ProjectModelUtil.GetParentFolderPath(path);
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            // An item at the root has no containing folder, so nothing happens here for it.
            FolderModel parent = folders.Children.FirstOrDefault(f => f.Path == parentPath);

            if (parent == null)
            {
                return;
            }

            // Either forces the parent to true or recomputes it from its children, depending on
            // hasError.
            UpdateFolderHasError(parent, hasError);
        }

        /// <summary>
        /// true is set and pushed upward without looking at any children; false recomputes this
        /// folder from its direct children and pushes the result, so an ancestor with another
        /// erroring child stays true.
        /// </summary>
        private void UpdateFolderHasError(FolderModel folder, bool hasError = false)
        {
            string path = folder.Path;
            // Example: folder "a" holds erroring script s1 and folder "a/b" holds erroring s2.
            // When s2 clears, "a/b" recomputes false, "a" recomputes from its children, finds s1
            // and becomes true, and true travels on up.
            if (hasError)
            {
                folder.HasError = true;
                UpdateParentFolderHasError(path, true);
                return;
            }

            // Only direct children are checked; deeper errors count through the child folders' own
            // flags.
            DataModel[] children = ProjectModelUtil.GetChildren(this, folder);

            bool isError = false;
            // Stops at the first erroring script or folder.
            foreach (var child in children)
            {
                if (child is ScriptModel)
                {
                    if (!((ScriptModel)child).HasError)
                        continue;
                    isError = true;
                    break;
                }
                if (child is FolderModel)
                {
                    if (((FolderModel)child).HasError)
                    {
                        isError = true;
                        break;
                    }
                }
            }

            // Assigned even when unchanged, then propagated with the computed value rather than
            // the argument.
            folder.HasError = isError;
            UpdateParentFolderHasError(path, isError);
        }

        /// <summary>
        /// true is set directly; false rescans every script in the project, at all depths since the
        /// container is flat, while folder flags are not consulted.
        /// </summary>
        private void UpdateHasError(bool hasError = false)
        {
            if (hasError)
            {
                HasError = true;
                return;
            }

            bool isError = false;
            // Stops at the first script with an error.
            foreach (var script in scripts)
            {
                if (script.HasError)
                {
                    isError = true;
                    break;
                }
            }

            // Goes through the HasError setter, so HasErrorChanged fires even when the value stays
            // the same.
            HasError = isError;
        }

        #endregion

        #region Event handler methods

        // script event handlers

        private void OnScriptAdded(object sender, ContainerModelEventArgs<ScriptModel> args)
        {
            // Adding a script changes the project and its ancestor folders; the listeners below
            // keep them in step later.
            IsModified = true;
            ScriptModel script = args.Target;
            script.ModifiedChanged += OnScriptModified;
            // Uses the name the script has when added, which carries its folder prefix.
            SetParentFolderModified(script.Name);

            // Passes the script's new error state to its ancestor folders and the project; false
            // triggers a recount at each level.
            script.HasErrorChanged += (s, e) =>
                                          {
                                              UpdateParentFolderHasError(script.Name, e.Arg);
                                              UpdateHasError(e.Arg);
                                          };

            // The project flag goes true at once when any script becomes uncommitted; when one
            // commits, the project stays true while any other script is still uncommitted.
            script.Fields[ScriptModel.KeyIsNotCommitted].FieldValueChanged += (s, e) =>
                                                                                  {
                                                                                      if ((bool)e.NewValue)
                                                                                      {
                                                                                          IsNotCommitted = true;
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          // Scans all scripts, so with two uncommitted
                                                                                          // scripts, committing one leaves the project true.
                                                                                          bool hasModifications = false;
                                                                                          foreach (var childScript in scripts)
                                                                                          {
                                                                                              if (childScript.IsNotCommitted)
                                                                                              {
                                                                                                  hasModifications = true;
                                                                                                  break;
                                                                                              }
                                                                                          }
                                                                                          IsNotCommitted = hasModifications;
                                                                                      }
                                                                                  };

            // A rename can move a script between folders, so both the old and the new ancestor
            // chains are marked.
            script.Fields[ScriptModel.KeyName].FieldValueChanged += (s, e) =>
                                                                        {
                                                                            // Changes made while the script loads or after it is
                                                                            // detached (Project null) are ignored.
                                                                            if (script.IsLoading)
                                                                            {
                                                                                return;
                                                                            }
                                                                            if (script.Project == null)     // 프로젝트  삭제 진행 중
                                                                            {
                                                                                return;
                                                                            }
                                                                            if (e.OldValue == e.NewValue)
                                                                            {
                                                                                return;
                                                                            }
                                                                            // The old name still addresses the folder the script
                                                                            // left.
                                                                            string oldName = (string)e.OldValue;
                                                                            SetParentFolderModified(oldName);
                                                                            string newName = (string)e.NewValue;
                                                                            SetParentFolderModified(newName);
                                                                        };
            // A reorder counts as a change to the project and to the script's ancestor folders.
            script.IndexChanged += (s, e) =>
                                       {
                                           IsModified = true;
                                           SetParentFolderModified(script.Name);
                                       };
        }

        /// <summary>
        /// Only a change to true spreads upward; false, as in the cascade reset from Initialize, is
        /// ignored so clearing doesn't mark anything again.
        /// </summary>
        private void OnScriptModified(object sender, ModifiedChangedEventArgs e)
        {
            if (e.IsModified)
            {
                IsModified = true;
                SetParentFolderModified(((ScriptModel)sender).Name);
            }
        }

        /// <summary>
        /// Runs while the script is still in the container, so its slot among its siblings can be
        /// found and the scripts after it moved up by one.
        /// </summary>
        private void OnScriptRemoving(object sender, ContainerModelEventArgs<ScriptModel> e)
        {
            FolderModel parent = ProjectModelUtil.GetParentFolder(this, e.Target);
            DataModel[] siblings = ProjectModelUtil.GetChildren(this, parent);
            // If the script isn't among the listed siblings, IndexOf gives -1 and
            // ResetScriptIndex_ItemDeleted does nothing.
            ResetScriptIndex_ItemDeleted(siblings, Array.IndexOf(siblings, e.Target));
        }

        /// <summary>
        /// The script is gone from the container now, so the recounts below no longer see its error
        /// flag.
        /// </summary>
        private void OnScriptRemoved(object sender, ContainerModelEventArgs<ScriptModel> e)
        {
            IsModified = true;
            // Only this handler is removed here; OnScriptRemoved doesn't touch the lambda
            // listeners attached in OnScriptAdded.
            e.Target.ModifiedChanged -= OnScriptModified;
            // Passing false makes each ancestor recount, since the removed script may have been
            // its only error.
            UpdateParentFolderHasError(e.Target.Name, false);
            UpdateHasError(false);
            SetParentFolderModified(e.Target.Name);
        }


        // folder event handlers

        private void OnFolderModelAdded(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            // Folders get only the modified listener: their error flags change through the recount
            // helpers, not through their own events.
            IsModified = true;
            FolderModel folder = e.Target;
            // Removed again in OnFolderModelRemoved.
            folder.ModifiedChanged += OnFolderModified;
            SetParentFolderModified(e.Target.Path);
        }

        /// <summary>
        /// Folders take up slots among their siblings, so scripts after a removed folder also move
        /// up by one.
        /// </summary>
        private void OnFolderModelRemoving(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            FolderModel parent = ProjectModelUtil.GetParentFolder(this, e.Target);
            DataModel[] siblings = ProjectModelUtil.GetChildren(this, parent);
            ResetScriptIndex_ItemDeleted(siblings, Array.IndexOf(siblings, e.Target));
        }

        /// <summary>
        /// As for scripts: unhook the listener, recount the error flags of the ancestors and the
        /// project, and mark the parents modified.
        /// </summary>
        private void OnFolderModelRemoved(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            IsModified = true;
            e.Target.ModifiedChanged -= OnFolderModified;
            UpdateParentFolderHasError(e.Target.Path, false);
            UpdateHasError(false);
            SetParentFolderModified(e.Target.Path);
        }

        /// <summary>
        /// Mirrors OnScriptModified, using the folder's Path to find its ancestors.
        /// </summary>
        private void OnFolderModified(object sender, ModifiedChangedEventArgs e)
        {
            if (e.IsModified)
            {
                IsModified = true;
                SetParentFolderModified(((FolderModel)sender).Path);
            }
        }

        #endregion

        #region CLDD Extension Property Toggling

        /// <summary>
        /// Passes the flag to each script's content object; no flags or events of the project are
        /// touched here.
        /// </summary>
        public void UpdatePspDataFlow(bool enabled)
        {
            var allScripts = Scripts;
            foreach (var script in allScripts)
            {
                // Each script in the flat container is reached, whatever its folder depth.
                script.ScriptContent.UpdatePspDataFlow(enabled);
            }
        }

        #endregion
    }
}
