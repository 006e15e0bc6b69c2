/*
 * Works out the parent-and-child layout of a project's folders and scripts from their
 * '/'-separated paths, where a folder is keyed by Path and a script by Name. GetChildren keeps
 * only direct children of a folder (or of the root when no folder is given), puts folders first
 * and then places scripts by their Index. GetChildNames and the GetParentFolder overloads build on
 * the same path rules. The two event argument classes carry a project together with either a new
 * status or the folder whose structure changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Project
{
    /// <summary>
    /// Event payload that pairs a project with its new ProjectStatus; both values are fixed when it
    /// is constructed.
    /// </summary>
    public class ProjectStatusChangeEventArgs : EventArgs
    {
        readonly ProjectModel project;
        readonly ProjectStatus status;

        public ProjectStatusChangeEventArgs(ProjectModel project, ProjectStatus status)
        {
            this.project = project;
            this.status = status;
        }

        public ProjectModel Project
        {
            get { return project; }
        }

        public ProjectStatus Status
        {
            get { return status; }
        }
    }

    /// <summary>
    /// Tells listeners which part of a project's folder tree changed: a single folder, or the root
    /// level as flagged by IsRootStructureChanged.
    /// </summary>
    public class FolderStructureChangeEventArgs : EventArgs
    {
        readonly ProjectModel project;
        readonly FolderModel folder;
        readonly bool isRootStructureChanged;

        /// <summary>
        /// A null folder is treated as a root-level change, so with this constructor
        /// IsRootStructureChanged is true exactly when Folder is null.
        /// </summary>
        public FolderStructureChangeEventArgs(ProjectModel project, FolderModel folder)
            : this(project, folder, folder == null)
        {
        }

        /// <summary>
        /// Always reports a root-level change and carries no folder.
        /// </summary>
        public FolderStructureChangeEventArgs(ProjectModel project)
            : this(project, null, true)
        {
        }

        FolderStructureChangeEventArgs(ProjectModel project, FolderModel folder, bool isRootStructureChanged)
        {
            this.project = project;
            this.folder = folder;
            this.isRootStructureChanged = isRootStructureChanged;
        }

        public bool IsRootStructureChanged
        {
            get { return isRootStructureChanged; }
        }

        public FolderModel Folder
        {
            get { return folder; }
        }

        public ProjectModel Project
        {
            get { return project; }
        }
    }

    public static class ProjectModelUtil
    {
        /// <summary>
        /// Returns one name per child, in GetChildren order: it splits the folder Path or script
        /// Name on '/' and keeps the segment that LastOf picks. Children of any other type are
        /// skipped.
        /// </summary>
        public static string[] GetChildNames(this ProjectModel project, FolderModel parentFolder = null)
        {
            DataModel[] children = project.GetChildren(parentFolder);
            var names = new List<string>();
            foreach (DataModel child in children)
            {
                if (child is FolderModel)
                {
                    names.Add(((FolderModel)child).Path.Split('/').LastOf());
                }
                else if (child is ScriptModel)
                {
                    names.Add(((ScriptModel)child).Name.Split('/').LastOf());
                }
            }
            return names.ToArray();
        }

        public static DataModel[] GetChildren(this ProjectModel project, FolderModel parentFolder = null)
        {
            FolderModel[] folders = project.Folders.Children;
            ScriptModel[] scripts = project.Scripts.Children;
            return GetChildren(folders, scripts, parentFolder);
        }

        /// <summary>
        /// A folder or script counts as a direct child when its path has no '/' (root case), or
        /// when it starts with the parent path plus '/' and the rest has no further '/'. For
        /// example, with parent "a", the path "a/b" matches, while "a/b/c" and "ab/c" do not.
        /// </summary>
        public static DataModel[] GetChildren(FolderModel[] folders, ScriptModel[] scripts, FolderModel parentFolder = null)
        {
            FolderModel[] targetFolders = folders.Where(folder =>
            {
                if (parentFolder == null)
                {
                    if (!folder.Path.Contains("/")) return true;
                }
                else
                {
                    // The length check rules out a path that is exactly the parent path plus a
                    // trailing '/', such as "a/", which would leave an empty relative name.
                    if (folder.Path.StartsWith(parentFolder.Path + '/') &&
                        folder.Path.Length > parentFolder.Path.Length + 1)
                    {
                        string relativePath = folder.Path.Substring(parentFolder.Path.Length + 1);
                        if (!relativePath.Contains("/")) return true;
                    }
                }
                return false;
            }).ToArray();
            ScriptModel[] targetScripts = scripts.Where(script =>
            {
                if (parentFolder == null)
                {
                    if (!script.Name.Contains("/")) return true;
                }
                else
                {
                    if (script.Name.StartsWith(parentFolder.Path + '/') &&
                        script.Name.Length > parentFolder.Path.Length + 1)
                    {
                        string relativePath = script.Name.Substring(parentFolder.Path.Length + 1);
                        if (!relativePath.Contains("/")) return true;
                    }
                }
                return false;
            }).ToArray();
            // Scripts are sorted by ascending Index so that each insert below lands against the
            // positions that are already filled.
            Array.Sort(targetScripts, (s1, s2) => s1.Index - s2.Index);
            var children = new List<DataModel>();
            children.AddRange(targetFolders);
            var unindexedScripts = new List<ScriptModel>();
            // Folders already fill the first slots. Take two folders and scripts with Index 0 and
            // 5: the first script is inserted at 0, giving [s0, F1, F2]; 5 is not below the count
            // of 3, so the second is appended. Scripts still at IndexDefaultValue go after all the
            // others.
            foreach (ScriptModel script in targetScripts)
            {
                if (script.Index == ScriptModel.IndexDefaultValue)
                {
                    unindexedScripts.Add(script);
                }
                else if (children.Count > script.Index)
                {
                    children.Insert(script.Index, script);
                }
                else
                {
                    children.Add(script);
                }
            }
            children.AddRange(unindexedScripts.ToArray());
            return children.ToArray();
        }

        public static FolderModel GetParentFolder(this ProjectModel project, FolderModel folder)
        {
            return GetParentFolder(project, folder.Path);
        }

        public static FolderModel GetParentFolder(this ProjectModel project, ScriptModel script)
        {
            return GetParentFolder(project, script.Name);
        }

        public static FolderModel GetParentFolder(this ProjectModel project, string path)
        {
            // A path with no '/' is top-level and has no parent folder. Otherwise the result is
            // null when no folder's Path equals the parent path.
            if (!path.Contains("/")) return null;
            string parentPath = GetParentFolderPath(path);
            FolderModel parentFolder = project.Folders.Children.FirstOrDefault(f => f.Path == parentPath);
            return parentFolder;
        }

        /// <summary>
        /// Returns everything before the last '/', so "a/b/c" gives "a/b". A top-level path gives
        /// an empty string.
        /// </summary>
        public static string GetParentFolderPath(string path)
        {
            if (!path.Contains("/")) return "";
            int index = path.LastIndexOf('/');
            return path.Substring(0, index);
        }

        /// <summary>
        /// Folders and scripts hold their project directly, while a variable reaches it through its
        /// script's ScriptModel. Any other type throws ArgumentException. A null argument fails
        /// every type test, so the call to GetType throws NullReferenceException instead.
        /// </summary>
        public static ProjectModel GetParentProject(NamedObject namedObject)
        {
            if (namedObject is FolderModel)
            {
                return ((FolderModel)namedObject).Project;
            }
            if (namedObject is ScriptModel)
            {
                return ((ScriptModel)namedObject).Project;
            }
            if (namedObject is VariableModel)
            {
                return ((VariableModel)namedObject).Script.ScriptModel.Project;
            }
            throw new ArgumentException("argument namedObject is invalid type. type=" + namedObject.GetType());
        }
    }
}
