using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
  /// <summary>
  /// Viewmodel for Project
  /// </summary>
  public class ProjectItemViewModel : WorkspaceItemViewModel
  {
    private bool isEditing;

    /// <summary>
    /// Filled asynchronously by the project service. Until the callback runs, the duplicate check
    /// in NameValidation sees an empty list.
    /// </summary>
    private List<string> projectNames = new List<string>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectItemViewModel"/> class.
    /// </summary>
    /// <param name="model">model.</param>
    /// <param name="context">The context.</param>
    /// <param name="contextMenuItems">The context menu items.</param>
    public ProjectItemViewModel(DesignerContext context, ProjectModel model, IMenuItemViewModel[] contextMenuItems) :
      base(context, model, contextMenuItems)
    {
      // Projects start expanded. This is set in the constructor because IsExpanded raises no
      // change notification.
      this.IsExpanded = true;

      model.ModifiedChanged += (s, e) => ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("IsModified");
      });
      // Field handlers are named methods so OnDispose can detach them from the model.
      model.Fields[ProjectModel.KeyIsNotCommitted].FieldValueChanged += this.OnIsNotCommittedChanged;
      model.Fields[ProjectModel.KeyIsConflicting].FieldValueChanged += this.OnIsConflictingChanged;

      model.HasErrorChanged += (s, e) => ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("HasError");
      });

      model.Fields[ProjectModel.KeyName].FieldValueChanged += this.OnNameChanged;

      // IsModified reads IsLoading, so both change together with the status.
      model.StatusChanged += (s, e) => ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("IsLoading");
        this.NotifyPropertyChanged("IsModified");
      });

      var projectService = context.GetService<IProjectService>();
      // Names come from the same space as this project, shared or home, so duplicates are only
      // checked there.
      if (model.IsShared)
      {
        projectService.GetShareProjectNames((names) => { projectNames.AddRange(names); });
      }
      else
      {
        projectService.GetHomeProjectNames((names) => { projectNames.AddRange(names); });
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public override void OnDispose()
    {
      ProjectModel.Fields[ProjectModel.KeyIsNotCommitted].FieldValueChanged -= this.OnIsNotCommittedChanged;
      ProjectModel.Fields[ProjectModel.KeyIsConflicting].FieldValueChanged -= this.OnIsConflictingChanged;
      ProjectModel.Fields[ProjectModel.KeyName].FieldValueChanged -= this.OnNameChanged;
      // This view model owns the project model and disposes it. This runs before the base clears
      // its reference.
      ProjectModel.Dispose();
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <value>The folder model.</value>
    public ProjectModel ProjectModel
    {
      get { return (ProjectModel)this.Model; }
    }

    /// <summary>
    /// プロジェクトエスクプローラーに表示する名称
    /// </summary>
    public override string DisplayName
    {
      get
      {
        // When team development is on, an uncommitted project shows as "> Sales" for "Sales". The
        // prefix is left off while editing, so the editor starts from the bare name.
        string result = this.ProjectModel.Name;

        //プロジェクトのチームアノテーション表示
        if (!this.isEditing && DesignerContext.StudioContext.IsTeamDevelopmentEnabled)
        {
          if (this.ProjectModel.IsNotCommitted)
            result = "> " + result;
        }

        return result;
      }

      set
      {
        string original = this.ProjectModel.Name;

        // With no current name there is nothing to rename from, so the value is ignored.
        if (string.IsNullOrEmpty(original))
          return;

        // Setting the same name starts no rename. The new name reaches the model asynchronously
        // and is displayed via OnNameChanged.
        if (original != value)
        {
          var workspaceService = DesignerContext.GetService<IWorkspaceService>();
          workspaceService.RenameOpenedProjectAsync(this.ProjectModel, value, (prj) =>
          {
            // The cached names change only when the rename completes. Until then, validation still
            // treats the old name as taken and the new one as free.
            projectNames.Remove(original);
            projectNames.Add(value);
          });
        }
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
        // DisplayName is raised too, because its prefix depends on the editing state.
        this.NotifyPropertyChanged("DisplayName");
        this.NotifyPropertyChanged("IsEditing");
      }
    }

    /// <summary>
    /// イメージのURI
    /// </summary>
    public override string ImageUri
    {
      get { return "/WebStudio.Studio;component/Images/Project_small.png"; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is modified.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is modified; otherwise, <c>false</c>.
    /// </value>
    public override bool IsModified
    {
      // Hidden during Init and Loading, so a project being loaded never shows as modified.
      get { return this.ProjectModel.IsModified && !this.IsLoading; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is conflicting.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is conflicting; otherwise, <c>false</c>.
    /// </value>
    public override bool IsConflicting
    {
      get { return this.ProjectModel.IsConflicting; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance model has error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance model has error; otherwise, <c>false</c>.
    /// </value>
    public override bool HasError
    {
      get { return this.ProjectModel.HasError; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is loading.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is loading; otherwise, <c>false</c>.
    /// </value>
    public override bool IsLoading
    {
      // Init counts as loading, so a project not yet loaded also shows the loading state.
      get { return ProjectModel.Status == ProjectStatus.Loading || ProjectModel.Status == ProjectStatus.Init; }
    }

    /// <summary>
    /// 名前のValidation
    /// </summary>
    /// <param name="name">チェックする名前</param>
    /// <returns>ValidationResult</returns>
    public override ValidationResult NameValidation(string name)
    {
      string currentName = this.ProjectModel.Name;

      // The current name always passes. File name rules are checked before duplicates, so an
      // invalid name reports that error first. The duplicate match is exact and case-sensitive.
      if (name != currentName)
      {
        // ファイルシステムの命名規則に準拠するか？
        ValidationResult result = FileNameValidator.ValidateFileName(name);
        if (result != ValidationResult.Success)
          return result;

        if (projectNames.Contains(name))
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
      // Nothing may be placed before a project.
      return false;
    }

    /// <summary>
    /// Copy Non wo suru toki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public override bool CanCopyInto(WorkspaceItemViewModel source)
    {
      // Unlike CanMoveInto, there is no same-project test, so scripts and folders from another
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
      // Nothing may be moved onto itself, and no project or variable may be moved. Scripts and
      // folders only move within this project.
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      if (source is ScriptItemViewModel)
      {
        ScriptItemViewModel vm = (ScriptItemViewModel)source;
        if (vm.ScriptModel.Project != this.ProjectModel)
          return false;
      }

      if (source is FolderItemViewModel)
      {
        FolderItemViewModel vm = (FolderItemViewModel)source;
        if (vm.FolderModel.Project != this.ProjectModel)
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
      if (this == source)
        return false;

      if (source is ProjectItemViewModel)
        return false;

      if (source is VariableItemViewModel)
        return false;

      if (source is ScriptItemViewModel)
      {
        ScriptItemViewModel vm = (ScriptItemViewModel)source;
        if (vm.ScriptModel.Project != this.ProjectModel)
          return false;
      }

      if (source is FolderItemViewModel)
      {
        FolderItemViewModel vm = (FolderItemViewModel)source;
        if (vm.FolderModel.Project != this.ProjectModel)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is cut.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is cut; otherwise, <c>false</c>.
    /// </value>
    public override bool IsCut
    {
      // Projects never show as cut, and the setter ignores any value.
      get { return false; }
      set { }
    }

    /// <summary>
    /// 名前の変更コールバック
    /// </summary>
    private void OnNameChanged(IField s, FieldValueChangedEventArgs e)
    {
      ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("Name");
        this.NotifyPropertyChanged("DisplayName");
      });
    }

    /// <summary>
    /// 矛盾ステータス変更コールバック
    /// </summary>
    private void OnIsConflictingChanged(IField s, FieldValueChangedEventArgs e)
    {
      ThreadUtil.InvokeInMainThread(() =>
      {
        this.NotifyPropertyChanged("IsConflicting");
      });
    }

    /// <summary>
    /// 未コミットステータス変更コールバック
    /// </summary>
    private void OnIsNotCommittedChanged(IField s, FieldValueChangedEventArgs e)
    {
      ThreadUtil.InvokeInMainThread(() =>
      {
        // The uncommitted flag only affects the "> " prefix, so only DisplayName is raised.
        this.NotifyPropertyChanged("DisplayName");
      });
    }
  }
}
