using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Media;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.DataObjects;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
  /// <summary>
  /// プロジェクトエクスプローラーに表示するワークスペースアイテムのベースとなるViewModel
  /// </summary>
  public abstract class WorkspaceItemViewModel : INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// Base for every node in the project explorer tree. Overrides supply the icon, the status
    /// flags, name checks and drop rules. The defaults here report no status, accept every name and
    /// allow every drop.
    /// </summary>
    private readonly DesignerContext context;
    private readonly ObservableCollection<WorkspaceItemViewModel> children = new ObservableCollection<WorkspaceItemViewModel>();
    /// <summary>
    /// A new item reports itself as not selected until a view or caller sets this to true.
    /// </summary>
    private bool isSelected = false;
    private bool isDraggable = true;
    private Brush textColor = DefaultTextColor;
    private NamedObject model;
    private IMenuItemViewModel[] contextMenuItems;
    private bool isExpanded;
    private bool isCut;
    private DropPosition dropPosition;

    private Thickness borderThickness;
    private Thickness borderPadding;
    private CornerRadius borderCornerRadius;

    /// <summary>
    /// Initializes a new instance of the WorkspaceItemViewModel class.
    /// ContextMenuの指定は必須。メニューを持たない場合は空の配列を指定してください。
    /// </summary>
    /// <param name="context">DesignerContext</param>
    /// <param name="model">モデル</param>
    /// <param name="contextMenuItems">ContextMenuに表示するItem</param>
    protected WorkspaceItemViewModel(DesignerContext context, NamedObject model, IMenuItemViewModel[] contextMenuItems)
    {
      // Only the context is checked. Name, DisplayName and ToString read through the model, so a
      // null model fails when they are first read.
      Assert.NotNull(context, "DesignerContext");
      this.context = context;
      this.model = model;
      this.contextMenuItems = contextMenuItems;
    }

    /// <summary>
    /// Clears up references, unregisters us from events etc.
    /// </summary>
    public void Dispose()
    {
      // Disposal order: children first, then the menu. OnDispose runs next, while the model is
      // still set, because overrides detach handlers through it. The model is cleared last.
      // Children stay in the collection. After this, Name and ToString throw because the model is
      // null.
      foreach (WorkspaceItemViewModel child in this.children)
        child.Dispose();
      this.contextMenuItems = null;
      // Raised so a bound context menu drops the items it was showing.
      this.NotifyPropertyChanged("ContextMenuItems");

      this.OnDispose();
      this.model = null;
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public virtual void OnDispose()
    {
    }

    #region Public Properties

    /// <summary>
    /// プロジェクトエスクプローラーに表示する名称
    /// DisplayNameと異なる点として、
    /// Name+拡張子、といった名前もあるので、
    /// それをNameシステムプロパティとして扱う
    /// </summary>
    /// <returns>名称</returns>
    public virtual string Name
    {
      get { return this.model.Name; }
    }

    /// <summary>
    /// プロジェクトエスクプローラーに表示する名称
    /// </summary>
    /// <returns>名称</returns>
    public virtual string DisplayName
    {
      get { return this.model.Name; }
      // The value is ignored here, so a rename only takes effect in types that override this.
      set { }
    }

    /// <summary>
    /// プロジェクトエスクプローラーに表示するイメージのUri
    /// </summary>
    public virtual string ImageUri
    {
      // An empty string means no icon. Overrides return component resource paths.
      get { return ""; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is modified.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is modified; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsModified
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is conflicting.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is conflicting; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsConflicting
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance Model has error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance Model has error; otherwise, <c>false</c>.
    /// </value>
    public virtual bool HasError
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is deleted.
    /// </summary>
    public virtual bool IsDeleted
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is locked.
    /// </summary>
    public virtual bool IsLocked
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is loading.
    /// </summary>
    public virtual bool IsLoading
    {
      get { return false; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is editing.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is editing; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsEditing
    {
      get { return false; }
      set { }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is input param.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is input param; otherwise, <c>false</c>.
    /// </value>
    public virtual bool InputParam
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is output param.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is output param; otherwise, <c>false</c>.
    /// </value>
    public virtual bool OutputParam
    {
      get { return false; }
    }

    /// <summary>
    /// Copy Non wo suru toki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public virtual bool CanCopyInto(WorkspaceItemViewModel source)
    {
      // The base allows every drop and copy. Each item type narrows these rules for what may land
      // on it.
      return true;
    }

    /// <summary>
    /// Move Before jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public virtual bool CanMoveBefore(WorkspaceItemViewModel source)
    {
      return true;
    }

    /// <summary>
    /// Move Into jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public virtual bool CanMoveInto(WorkspaceItemViewModel source)
    {
      return true;
    }

    /// <summary>
    /// Move After jiwo output surutoki no check
    /// </summary>
    /// <param name="source">source wn</param>
    /// <returns>con? hantei</returns>
    public virtual bool CanMoveAfter(WorkspaceItemViewModel source)
    {
      return true;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is visible.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsVisible
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance supports property edit.
    /// </summary>
    /// <value>
    ///   <c>true</c> if property edit is supported; otherwise, <c>false</c>.
    /// </value>
    public virtual bool SupportsPropertyEdit
    {
      get { return false; }
    }
    #endregion

    #region Protected Properties

    /// <summary>
    /// Gets the designer context.
    /// </summary>
    /// <value>The designer context.</value>
    protected DesignerContext DesignerContext
    {
      get { return this.context; }
    }

    /// <summary>
    /// Gets or sets the border thickness.
    /// </summary>
    /// <value>The border thickness.</value>
    public virtual Thickness BorderThickness
    {
      get { return this.borderThickness; }

      set
      {
        this.borderThickness = value;
        this.NotifyPropertyChanged("BorderThickness");
      }
    }

    /// <summary>
    /// Gets or sets the border padding.
    /// </summary>
    /// <value>The border padding.</value>
    public virtual Thickness BorderPadding
    {
      get { return this.borderPadding; }

      set
      {
        this.borderPadding = value;
        this.NotifyPropertyChanged("BorderPadding");
      }
    }

    /// <summary>
    /// Gets or sets the border corner radius.
    /// </summary>
    /// <value>The border corner radius.</value>
    public virtual CornerRadius BorderCornerRadius
    {
      get { return this.borderCornerRadius; }

      set
      {
        this.borderCornerRadius = value;
        this.NotifyPropertyChanged("BorderCornerRadius");
      }
    }

    /// <summary>
    /// Gets or sets the drop position.
    /// </summary>
    /// <value>The drop position.</value>
    public virtual DropPosition DropPosition
    {
      get { return this.dropPosition; }

      set
      {
        // Each position draws a 1 pixel edge with 2 of padding on the matching side. Before uses
        // the top edge, After the bottom edge, and Into a full border with corner radius 2. None
        // clears all three.
        switch (value)
        {
          case DropPosition.None:
            this.BorderThickness = new Thickness(0);
            this.BorderPadding = new Thickness(0);
            this.BorderCornerRadius = new CornerRadius(0);
            break;

          case DropPosition.Before:
            this.BorderThickness = new Thickness(0, 1, 0, 0);
            this.BorderPadding = new Thickness(0, 2, 0, 0);
            this.BorderCornerRadius = new CornerRadius(0);
            break;

          case DropPosition.Into:
            this.BorderThickness = new Thickness(1);
            this.BorderPadding = new Thickness(2);
            this.BorderCornerRadius = new CornerRadius(2);
            break;

          case DropPosition.After:
            this.BorderThickness = new Thickness(0, 0, 0, 1);
            this.BorderPadding = new Thickness(0, 0, 0, 2);
            this.BorderCornerRadius = new CornerRadius(0);
            break;

          default:
            // Thrown before anything is assigned, so an unknown value leaves the border and the
            // stored position unchanged.
            throw new ArgumentException(string.Format("Unknown DropPosition: {0}", this.dropPosition));
        }

        // Only the border properties raise PropertyChanged; DropPosition itself does not.
        this.dropPosition = value;
      }
    }
    #endregion


    #region Public interface

    /// <summary>
    /// Gets the chlild items.
    /// </summary>
    public ObservableCollection<WorkspaceItemViewModel> Children
    {
      get { return this.children; }
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    public NamedObject Model
    {
      get { return this.model; }
    }

    /// <summary>
    /// ContextMenuに表示するItem
    /// </summary>
    public IEnumerable ContextMenuItems
    {
      get { return this.contextMenuItems; }
    }

    /// <summary>
    /// プロジェクトエクスプローラーに表示するテキストの文字色
    /// </summary>
    public Brush TextColor
    {
      get { return this.textColor; }

      set
      {
        this.textColor = value;
        this.NotifyPropertyChanged("TextColor");
      }
    }

    /// <summary>
    /// プロジェクトエスクプローラーで展開されているかどうかを表す
    /// </summary>
    public bool IsExpanded
    {
      get { return this.isExpanded; }
      // Unlike the other setters, this raises no PropertyChanged, so it is meant to be set before
      // a view reads it, as the project constructor does.
      set { this.isExpanded = value; }
    }

    /// <summary>
    /// プロジェクトエスクプローラーで選択されているかどうか
    /// （選択は単数形のみ）。
    /// 背景色が青くなっている状態が選択中。
    /// </summary>
    public bool IsSelected
    {
      get { return this.isSelected; }

      set
      {
        this.isSelected = value;
        this.NotifyPropertyChanged("IsSelected");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is cut.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is cut; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsCut
    {
      get { return this.isCut; }

      set
      {
        this.isCut = value;
        this.NotifyPropertyChanged("IsCut");
      }
    }

    /// <summary>
    /// D&D可否
    /// </summary>
    public bool IsDraggable
    {
      get { return this.isDraggable; }
      set
      {
        this.isDraggable = value;
        this.NotifyPropertyChanged("IsDraggable");
      }
    }
    #endregion

    #region Protected interface

    /// <summary>
    /// One brush instance is shared as the starting text colour of every item.
    /// </summary>
    private static readonly Brush DefaultTextColor = new SolidColorBrush(Colors.Black);

    /// <summary>
    /// Property Changed Event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    /// <summary>
    /// Return name of the object
    /// </summary>
    /// <returns>name</returns>
    public override string ToString()
    {
      // Used as the tree's fallback text, so it follows Name, including its failure after Dispose.
      return this.Name;
    }

    /// <summary>
    /// プロパティの変更通知
    /// </summary>
    /// <param name="name">name</param>
    protected void NotifyPropertyChanged(string name)
    {
      // The event starts with an empty delegate, so it is never null and needs no check before
      // raising.
      this.PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// 名前のValidation
    /// オーバーライドしていない場合、常に成功を返す。
    /// </summary>
    /// <param name="name">name</param>
    /// <returns>ValidationResult</returns>
    public virtual ValidationResult NameValidation(string name)
    {
      // Success means the name is accepted as is.
      return ValidationResult.Success;
    }
    #endregion
  }
}
