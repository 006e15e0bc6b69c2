using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
  /// <summary>
  /// Viewmodel for FolderItem
  /// </summary>
  public class FolderItemViewModel : WorkspaceItemViewModel
  {
    private bool isEditing;

    /// <summary>
    /// Initializes a new instance of the <see cref="FolderItemViewModel"/> class.
    /// </summary>
    /// <param name="model">model.</param>
    /// <param name="context">The context.</param>
    /// <param name="contextMenuItems">The context menu items.</param>
    public FolderItemViewModel(DesignerContext context, FolderModel model, IMenuItemViewModel[] contextMenuItems) :
      base(context, model, contextMenuItems)
    {
      // Model events may be raised off the UI thread, so notifications are marshalled to the main
      // thread before bindings see them.
      FolderModel.ModifiedChanged += (s, e) => ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("IsModified");
      });

      FolderModel.HasErrorChanged += (s, e) => ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("HasError");
      });

      // A named handler, so OnDispose can detach it from the project, which outlives this item.
      model.Project.StatusChanged += this.OnProjectStatusChanged;
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public override void OnDispose()
    {
      // Reads the model, which is why the base runs OnDispose before clearing it.
      FolderModel.Project.StatusChanged -= this.OnProjectStatusChanged;
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Gets the folder model.
    /// </summary>
    /// <value>The folder model.</value>
    public FolderModel FolderModel
    {
      get { return (FolderModel)this.Model; }
    }

    /// <summary>
    /// Gets the image URI.
    /// </summary>
    /// <value>The image URI.</value>
    public override string ImageUri
    {
      get { return "/WebStudio.Designer;component/Images/Directory_small.png"; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is modified.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is modified; otherwise, <c>false</c>.
    /// </value>
    public override bool IsModified
    {
      // Depends on the project's status as well, which is why a project status change raises
      // IsModified for folders.
      get { return this.FolderModel.IsModified && FolderModel.Project.Status == ProjectStatus.Loaded; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance model has error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance model has error; otherwise, <c>false</c>.
    /// </value>
    public override bool HasError
    {
      get { return this.FolderModel.HasError; }
    }

    /// <summary>
    /// プロジェクトエスクプローラーに表示する名称
    /// </summary>
    public override string DisplayName
    {
      get
      {
        return this.FolderModel.Name;
      }

      set
      {
        string newPath = null;

        // Only the last path segment is replaced. With path "a/b/c" and value "d", the new path is
        // "a/b/d". A root folder "c" becomes "d". No check is made here, so callers validate with
        // NameValidation first.
        if (this.FolderModel.Path.Contains("/"))
        {
          // 上位のディレクトリも含める
          string basePath = this.FolderModel.Path.Substring(0, this.FolderModel.Path.LastIndexOf("/"));
          newPath = basePath + "/" + value;
        }
        else
        {
          // ルートのフォルダ
          newPath = value;
        }

        this.FolderModel.Path = newPath;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is editing.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is editing; otherwise, <c>false</c>.
    /// </value>
    public override bool IsEditing
    {
      get { return this.isEditing; }

      set
      {
        this.isEditing = value;
        this.NotifyPropertyChanged("IsEditing");
      }
    }

    /// <summary>
    /// 名前のValidation
    /// </summary>
    /// <param name="name">チェックする名前</param>
    /// <returns>ValidationResult</returns>
    public override ValidationResult NameValidation(string name)
    {
      // The current name always passes, so confirming an edit without changes is not reported as a
      // duplicate. The name must not be null once it differs, because Contains is called on it.
      string currentName = this.FolderModel.Name;
      string currentPath = this.FolderModel.Path;

      if (name != currentName)
      {
        // '/' separates path segments for the DisplayName setter, so a name containing it would
        // split into extra folders.
        if (name.Contains("/") || name.Contains("$"))
          return new ValidationResult(ProjectExplorerStrings.FolderNameInvalidErrorMessage);

        var project = this.FolderModel.Project;
        // Duplicates are checked only among siblings in the same parent, with an exact,
        // case-sensitive match.
        var parent = ProjectModelUtil.GetParentFolder(project, currentPath);
        var otherNames = ProjectModelUtil.GetChildNames(project, parent);
        if (otherNames.Any(otherName => otherName == name))
          return new ValidationResult(ProjectExplorerStrings.NameDuplicateErrorMessage);
      }

      return ValidationResult.Success;
    }

    /// <summary>
    /// Move Before jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public override bool CanMoveBefore(WorkspaceItemViewModel source)
    {
      // Move rules: never onto itself, never a project or a variable, and scripts and folders only
      // within the same project. Other item types are allowed.
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      if (source is ScriptItemViewModel)
      {
        ScriptItemViewModel vm = (ScriptItemViewModel)source;
        if (vm.ScriptModel.Project != this.FolderModel.Project)
          return false;
      }

      if (source is FolderItemViewModel)
      {
        FolderItemViewModel vm = (FolderItemViewModel)source;
        if (vm.FolderModel.Project != this.FolderModel.Project)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Copy Non wo suru toki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public override bool CanCopyInto(WorkspaceItemViewModel source)
    {
      // Unlike the move checks, there is no same-project test, so scripts and folders from another
      // project may be copied in.
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      return true;
    }

    /// <summary>
    /// Move Into jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public override bool CanMoveInto(WorkspaceItemViewModel source)
    {
      // Same rules as CanMoveBefore.
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      if (source is ScriptItemViewModel)
      {
        ScriptItemViewModel vm = (ScriptItemViewModel)source;
        if (vm.ScriptModel.Project != this.FolderModel.Project)
          return false;
      }

      if (source is FolderItemViewModel)
      {
        FolderItemViewModel vm = (FolderItemViewModel)source;
        if (vm.FolderModel.Project != this.FolderModel.Project)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Move After jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public override bool CanMoveAfter(WorkspaceItemViewModel source)
    {
      // Same rules as CanMoveBefore.
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      if (source is ScriptItemViewModel)
      {
        ScriptItemViewModel vm = (ScriptItemViewModel)source;
        if (vm.ScriptModel.Project != this.FolderModel.Project)
          return false;
      }

      if (source is FolderItemViewModel)
      {
        FolderItemViewModel vm = (FolderItemViewModel)source;
        if (vm.FolderModel.Project != this.FolderModel.Project)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Handles the status changed event of the project model.
    /// </summary>
    /// <param name="s">The sender.</param>
    /// <param name="e">The <see cref="ProjectStatusChangeEventArgs"/> instance containing the event data.</param>
    private void OnProjectStatusChanged(object s, ProjectStatusChangeEventArgs e)
    {
      // Status changes may arrive off the UI thread. Only IsModified depends on the status here.
      ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("IsModified");
      });
    }
  }
}
