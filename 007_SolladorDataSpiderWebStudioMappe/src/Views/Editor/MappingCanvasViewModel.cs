/*
 * Keeps one layer of a mapping document in step with a canvas of logic icons and link view models,
 * so the user can edit that layer. The constructor subscribes to the document's Logics and Links
 * collections, and InitDocument then adds view models for what already exists. From then on, every
 * change to the document, whether made here or elsewhere, arrives through those events and is
 * filtered by layer name. Canvas actions such as paste, new icon, link drawing and delete write to
 * the document model rather than to the view model lists. The view models then follow through the
 * event handlers. Input and output nodes registered with BindIONode act as fallback link ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Infragistics;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
  public class MappingCanvasViewModel : EditorCanvasViewModel, IMapperPartViewModel
  {
    /// <summary>
    /// Taken from the editor; it supplies the help and logic-configurator services.
    /// </summary>
    private readonly MapperContext mapperContext;
    private readonly ICommandService commandService;

    /// <summary>
    /// Nodes registered through BindIONode. AddLinkModel searches these when no icon matches a
    /// link's source or target.
    /// </summary>
    private readonly ObservableCollection<IONodeViewModel> inputElementNodes = new ObservableCollection<IONodeViewModel>();
    private readonly ObservableCollection<IONodeViewModel> outputElementNodes = new ObservableCollection<IONodeViewModel>();

    public MappingCanvasViewModel(DesignerContext context,
    MappingEditorViewModel mappingEditorViewModel,
    MappingDocumentModel document, LayerModel layer)
      : base(context, mappingEditorViewModel, document, context.GetService<IClipboardService>().GetMappingEditorClipboard())
    {
      // RelatedModel is set by the base constructor from the document argument, so this checks
      // that the base stored it.
      Assert.NotNull(this.MappingDocument, "MappingDocument");
      Assert.NotNull(layer, "layer");

      this.mapperContext = mappingEditorViewModel.MapperContext;
      this.layer = layer;

      // These subscriptions are what turn document changes into icons and links; OnDispose removes
      // the same four handlers.
      this.MappingDocument.Logics.ChildModelAdded += this.OnLogicAdded;
      this.MappingDocument.Logics.ChildModelRemoved += this.OnLogicRemoved;
      this.MappingDocument.Links.ChildModelAdded += this.OnLinkAdded;
      this.MappingDocument.Links.ChildModelRemoved += this.OnLinkRemoved;

      this.commandService = this.DesignerContext.GetService<ICommandService>();

      this.GridCanvasViewModel.GridInterval = document.GridSize;
      // Grid size goes both ways: document changes update the canvas here, and grid commands write
      // back in OnGridCommandExecuted.
      document.Fields["gridSize"].FieldValueChanged += this.OnMappingDocumentGridSizeChanged;
      this.GridCommandExecuted += this.OnGridCommandExecuted;
    }

    /// <summary>
    /// Call once after construction and after any IO nodes are bound. Logics come first because
    /// AddLinkModel resolves link ends by searching the icons that already exist.
    /// </summary>
    public void InitDocument()
    {
      foreach (LogicModel logicModel in this.MappingDocument.Logics)
      {
        this.AddLogicModel(logicModel);
      }
      foreach(LinkModel linkModel in this.MappingDocument.Links)
      {
        this.AddLinkModel(linkModel);
      }
    }

    protected override void OnDispose()
    {
      this.MappingDocument.Logics.ChildModelAdded -= this.OnLogicAdded;
      this.MappingDocument.Logics.ChildModelRemoved -= this.OnLogicRemoved;
      this.MappingDocument.Links.ChildModelAdded -= this.OnLinkAdded;
      this.MappingDocument.Links.ChildModelRemoved -= this.OnLinkRemoved;
      GC.SuppressFinalize(this);
    }
    #region properties
    public MappingEditorViewModel MappingEditorViewModel
    {
      get
      {
        // The base stores the editor passed to the constructor as DesignerItemViewModel, so this
        // cast always matches.
        return (MappingEditorViewModel)this.DesignerItemViewModel;
      }
    }

    public String LayerName
    {
      get
      {
        return this.layer.Name;
      }
      set
      {
        // Writes straight to the layer model; logics already on the canvas keep whatever LayerName
        // they had.
        this.layer.Name = value;
        this.NotifyPropertyChanged("LayerName");
      }
    }
    public MappingDocumentModel MappingDocument
    {
      get
      {
        return (MappingDocumentModel)this.RelatedModel;
      }
    }
    public ObservableCollection<IONodeViewModel> InputElementNodes
    {
      get
      {
        return this.inputElementNodes;
      }
    }
    public ObservableCollection<IONodeViewModel> OutputElementNodes
    {
      get
      {
        return this.outputElementNodes;
      }
    }
    public ICommand AddInputLinkCommand
    {
      get
      {
        // A new command is built on each get. The parameter must expose From and To. Because they
        // are dynamic, the AddInputLink overload is picked at run time from their actual types,
        // which may be single items or arrays.
        return new SimpleCommand
        {
          ExecuteAction = param =>
          {
            dynamic from = ((dynamic)param).From;
            dynamic to = ((dynamic)param).To;
            try
            {
              this.AddInputLink(from, to);
            }
            catch (MappingException e)
            {
              this.StudioUiService.ShowWarningDialog(MapperStrings.IllegalMappingError, e.Message);
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
              // Raised when no AddInputLink overload accepts the runtime types of from and to.
              this.StudioUiService.ShowErrorDialog(new InvalidOperationException("Invalid params: from = " + from + ", to = " + to));
            }
          }
        };
      }
    }

    #endregion

    #region tree vm
    public LayerModel Layer
    {
      get
      {
        return this.layer;
      }
    }

    private readonly LayerModel layer;

    #endregion

    #region 名前の編集
    /// <summary>
    /// 新規作成時、名前を編集できるようにする
    /// </summary>
    public bool IsLayerNameEditing
    {
      get
      {
        return this.isNameEditing;
      }
      set
      {
        this.isNameEditing = value;
        // The two Visibility properties below are derived from this flag, so both must be
        // re-notified with it.
        this.NotifyPropertyChanged("IsLayerNameEditing");
        this.NotifyPropertyChanged("LayerNameLabelVisibility");
        this.NotifyPropertyChanged("LayerNameEditorVisibility");
      }
    }

    private bool isNameEditing = false;

    public Visibility LayerNameLabelVisibility
    {
      get
      {
        return this.isNameEditing ? Visibility.Collapsed : Visibility.Visible;
      }
    }
    public Visibility LayerNameEditorVisibility
    {
      get
      {
        return this.isNameEditing ? Visibility.Visible : Visibility.Collapsed;
      }
    }
    #endregion

    /// <summary>
    /// Only the model is removed. The ChildModelRemoved subscription then removes the icon through
    /// RemoveLogicModel.
    /// </summary>
    protected override void RemoveIconModel(DataModel model)
    {
      this.MappingDocument.Logics.Remove((LogicModel)model);
    }

    protected override void RemoveLinkModel(DataModel model)
    {
      // As with icons, the link view model is dropped by OnLinkRemoved once the document raises
      // its event.
      this.MappingDocument.Links.Remove((LinkModel)model);
    }

    /// <summary>
    /// <seealso cref="LinkModel.Changed"/>で保存した場合に前面表示くする方法が無いので一旦消して付け直して最前面へもってくる。
    /// </summary>
    /// <param name="link"></param>
    public void UpdateLink(LinkModel link)
    {
      // The same view model instance is moved to the end of Links. If the link has no view model
      // on this canvas, nothing happens.
      var linkViewModel = this.Links.FirstOrDefault(viewModel => viewModel.RelatedModel == link);
      if (linkViewModel != null)
      {
        this.Links.Remove(linkViewModel);
        this.Links.Add(linkViewModel);
      }
    }

    public override bool CanPaste(IconViewModel[] icons, bool fromCut)
    {
      if (!base.CanPaste(icons, fromCut))
      {
        return false;
      }

      // Only the first icon is checked, and it must hold a LogicModel. Pasting is allowed only
      // into the same mapping document the icons came from.
      return  ((LogicModel)icons[0].RelatedModel).MappingDocumentModel == this.RelatedModel;
    }

    /// <summary>
    /// Logic icons marked copyable are split into those that can be copied into this document and
    /// those that cannot. The first group is copied and links among them are rebuilt. The second
    /// group is listed in a dialog, and the new icons are returned for selection.
    /// </summary>
    protected override IconViewModel[] DoPasteItems(IconViewModel[] icons)
    {
      var copySources = new List<LogicModel>();
      var notCopyable = new List<LogicModel>();
      foreach (var icon in icons)
      {
        if (icon is LogicIconViewModel && icon.IsCopyale)
        {
          var logic = ((LogicIconViewModel)icon).LogicModel;

          if (logic.CanCopyTo(this.MappingDocument))
          {
            copySources.Add(logic);
          }
          else
          {
            notCopyable.Add(logic);
          }
        }
      }

      // コピー
      var copyTarget = new Dictionary<LogicModel, LogicModel>();
      foreach (var source in copySources)
      {
        var copy = CopyLogicModel(source);
        // Adding fires ChildModelAdded, which creates the copy's icon synchronously; the lookup
        // after the dialog depends on that.
        this.MappingDocument.Logics.Add(copy);
        copyTarget.Add(source, copy);
      }
      // Runs only after every copy exists, because links can only be rebuilt between copies that
      // are already in the map.
      this.CopyLinks(copySources.ToArray(), copyTarget);

      if (notCopyable.Count > 0)
      {
        ShowNotCopyableLogicsDialog.ShowDialog(
          ArrayUtil.Convert(notCopyable, logic => logic.DisplayName));
      }

      // 貼り付け結果を選択
      var clonedViewModelList = new List<LogicIconViewModel>();
      foreach (var logic in copySources)
      {
        // First throws if no icon was created for a copy. CopyLogicModel gives each copy this
        // canvas's layer name, so AddLogicModel accepts it.
        clonedViewModelList.Add(this.Icons.OfType<LogicIconViewModel>().First(icon => icon.RelatedModel == copyTarget[logic]));
      }

      // 貼り付けする座標にすでにLogicがあった場合はオフセットした場所に貼り付け
      this.MoveLogics(clonedViewModelList);

      return clonedViewModelList.ToArray();
    }

    /// <summary>
    /// If another logic is found at a copy's X/Y on the same layer, the document chooses a new
    /// location. The search uses the default X/Y step sizes.
    /// </summary>
    private void MoveLogics(List<LogicIconViewModel> clonedViewModelList)
    {
      foreach (var clonedViewModel in clonedViewModelList)
      {
        var logic = clonedViewModel.LogicModel;
        var lookup = this.MappingDocument.LookupLogicByLocation(logic.LayerName, logic.X, logic.Y);
        if (lookup != null)
        {
          var pos = this.MappingDocument.GetLogicLocation(logic.LayerName,
            logic.X,
            logic.Y,
            LogicModel.DefaultXDiff,
            LogicModel.DefaultYDiff);

          logic.X = pos.X;
          logic.Y = pos.Y;
        }
      }
    }

    public override void CreateLink(IconViewModel from, IconViewModel to)
    {
      // Both icons must be LogicIconViewModel, or the cast throws. The link goes through the
      // overload that passes no connector index.
      this.AddInputLink((IMapperItemViewModel)(LogicIconViewModel)from, (IMapperItemViewModel)(LogicIconViewModel)to);
    }

    public override void CreateNewIcon(PaletteItemViewModel paletteItem, Point position)
    {
      var logicPaletteItem = paletteItem as LogicIconPaletteItemViewModel;
      if (logicPaletteItem == null)
      {
        return;
      }
      // The model is created asynchronously, so the placement and adding below run in the callback
      // rather than before this method returns.
      logicPaletteItem.CreateLogicModelAsync(this.MappingDocument, logicModel =>
      {
        logicModel.X = position.X;
        logicModel.Y = position.Y;
        // On a default single layer the model keeps the LayerName the palette gave it. On other
        // layers it is tagged with this layer's name so AddLogicModel shows it here.
        if (!layer.IsDefaultNameSingleLayer)
        {
          logicModel.LayerName = this.layer.Name;
        }

        if (CustomLogicConfigurator.IsCustomLogic(logicModel) &&
          CustomLogicConfigurator.GetDefinitionId(logicModel) != "")
        {
          //カスタムロジックがテンプレートの時はプロパティ設定ダイアログを表示しない
          this.MappingDocument.Logics.Add(logicModel);
        }
        else
        {
          // The logic is added only when the dialog's Finished handler runs. A new custom logic
          // then also opens its definition.
          this.ShowPropertyConfigDialog(logicModel, position, true, () =>
          {
            this.MappingDocument.Logics.Add(logicModel);
            if (CustomLogicConfigurator.IsCustomLogic(logicModel))
            {
              this.MappingEditorViewModel.OpenCustomLogicDefinition(
                CustomLogicConfigurator.GetDefinitionId(logicModel));
            }
          });
        }
      });
    }

    public override void OpenIconProperty(IconViewModel icon, bool doubleClicked)
    {
      var logicModel = ((LogicIconViewModel)icon).LogicModel;
      // A double-click on a custom logic opens its definition. Any other case, including a
      // non-double-click open of a custom logic, shows the property dialog on the existing model.
      if (CustomLogicConfigurator.IsCustomLogic(logicModel) && doubleClicked)
      {
        this.MappingEditorViewModel.OpenCustomLogicDefinition(
          CustomLogicConfigurator.GetDefinitionId(logicModel));
      }
      else
      {
        var pos = new Point(logicModel.X, logicModel.Y);
        this.ShowPropertyConfigDialog(logicModel, pos, false, () => { });
      }
    }

    /// <summary>
    /// 入力元を指定の入力コネクタに接続する。
    /// </summary>
    /// <param name="from">入力元</param>
    /// <param name="to">入力コネクタ</param>
    public void CreateLink(LogicIconViewModel from, InputConnectorViewModel to)
    {
      // Uses the connector overload, so the link is attached at that connector's index.
      this.AddInputLink((IMapperItemViewModel)from, to);
    }

    /// <summary>
    /// ノードを登録する。
    /// </summary>
    /// <param name="node">入力ないしは出力ノード</param>
    public void BindIONode(IONodeViewModel node)
    {
      // Each node goes into exactly one list. Any InputOutput value other than Input or Output
      // throws and the node is not stored.
      switch (node.InputOutput)
      {
        case MappingIOModel.InputOutput.Input:
          this.inputElementNodes.Add(node);
          break;
        case MappingIOModel.InputOutput.Output:
          this.outputElementNodes.Add(node);
          break;
        default:
          throw new InvalidOperationException("InputOutput must be Input or Output: "
            + node.InputOutput + ", node = " + node);
      }
    }

    /// <summary>
    /// ノードの登録を解除する。
    /// </summary>
    /// <param name="node">除外する入力ないしは出力ノード</param>
    public void UnbindIONode(IONodeViewModel node)
    {
      // Mirrors BindIONode; removing a node that was never bound leaves the lists unchanged.
      switch (node.InputOutput)
      {
        case MappingIOModel.InputOutput.Input:
          this.inputElementNodes.Remove(node);
          break;
        case MappingIOModel.InputOutput.Output:
          this.outputElementNodes.Remove(node);
          break;
        default:
          throw new InvalidOperationException("InputOutput must be Input or Output: "
            + node.InputOutput + ", node = " + node);
      }
    }
    /// <summary>
    /// Custom logics get their own config view model. Other logics get a configurator that starts
    /// building constraints and an editor context. When the document has a Mapping, that context
    /// uses the variable script. The model is updated only when the dialog's Finished event fires,
    /// and finished is called last.
    /// </summary>
    public void ShowPropertyConfigDialog(LogicModel model, Point pos, bool createNew, Action finished)
    {
      IPropertyConfigViewModel propertyConfigViewModel = null;
      LogicPropertyConfigurator configurator = null;
      if (CustomLogicConfigurator.IsCustomLogic(model))
      {
        propertyConfigViewModel = new CustomLogicConfigViewModel(model, createNew);
      }
      else
      {
        configurator = new LogicPropertyConfigurator(this.MappingDocument.MapperContext.StudioContext, model);
        configurator.CreateConstraintsAsync();

        propertyConfigViewModel = new ConfiguratorPropertyConfigViewModel(model.Comment, "",
          model.DisplayName, model.Description, configurator);
        propertyConfigViewModel.EditorContext = this.MappingDocument.Mapping != null ?
          new DesignerEditorContext(this.MappingDocument.Mapping.VariableProcessingComponent.Script) :
          new DesignerEditorContext();
      }

      var propertyConfigDialog = new PropertyConfigDialog(propertyConfigViewModel);
      propertyConfigDialog.NameLabel = MapperStrings.ConfiguratorNameLabel;
      // The dialog is placed at the model's coordinates.
      propertyConfigDialog.Left = model.X;
      propertyConfigDialog.Top = model.Y;

      propertyConfigDialog.Finished += (sender, e) =>
      {
        model.Comment = e.Name;
        if (!CustomLogicConfigurator.IsCustomLogic(model))
        {
          // Properties from the dialog are stored only for non-custom logics; custom logics keep
          // theirs.
          model.Properties = e.Properties;
        }
        if (configurator != null)
        {
          // configurator is null for custom logics, and InputHandlerTypes may be null; in either
          // case InputTypes is left as it was.
          if (configurator.InputHandlerTypes != null)
          {
            model.InputTypes = configurator.InputHandlerTypes;
          }
        }
        finished();
      };

      DialogUtil.ShowModalDialog(MainContentPanel, propertyConfigDialog);
    }

    /// <summary>
    /// Points the command service's shared delegate commands at this canvas's commands, so the
    /// global command bindings reach whichever canvas called this last.
    /// </summary>
    public void SetupCommands()
    {
      this.commandService.GetDelegateCommand(CommandKey.Copy).DelegateTarget = this.EditCommands.CopyCommand;
      this.commandService.GetDelegateCommand(CommandKey.Cut).DelegateTarget = this.EditCommands.CutCommand;
      this.commandService.GetDelegateCommand(CommandKey.Paste).DelegateTarget = this.EditCommands.PasteCommand;
      this.commandService.GetDelegateCommand(CommandKey.Delete).DelegateTarget = this.EditCommands.DeleteCommand;
      this.commandService.GetDelegateCommand(CommandKey.Property).DelegateTarget = this.OpenIconPropertyCommand;
      this.commandService.GetDelegateCommand(CommandKey.SelectAll).DelegateTarget = this.SelectAllCommand;
      this.commandService.GetDelegateCommand(CommandKey.Help).DelegateTarget = this.HelpCommand;
      this.commandService.GetDelegateCommand(CommandKey.HideGrid).DelegateTarget = this.HideGridCommand;
      this.commandService.GetDelegateCommand(CommandKey.Show32x32Grid).DelegateTarget = this.Show32x32GridCommand;
      this.commandService.GetDelegateCommand(CommandKey.Show16x16Grid).DelegateTarget = this.Show16x16GridCommand;
      this.commandService.GetDelegateCommand(CommandKey.Show8x8Grid).DelegateTarget = this.Show8x8GridCommand;

      this.commandService.GetDelegateCommand(CommandKey.AlignLeft).DelegateTarget = this.AlignLeftCommand;
      this.commandService.GetDelegateCommand(CommandKey.AlignRight).DelegateTarget = this.AlignRightCommand;
      this.commandService.GetDelegateCommand(CommandKey.AlignTop).DelegateTarget = this.AlignTopCommand;
      this.commandService.GetDelegateCommand(CommandKey.AlignBottom).DelegateTarget = this.AlignBottomCommand;
      this.commandService.GetDelegateCommand(CommandKey.AdjustHorizontal).DelegateTarget = this.AdjustHorizontalCommand;
      this.commandService.GetDelegateCommand(CommandKey.AdjustVertical).DelegateTarget = this.AdjustVerticalCommand;

      this.commandService.GetDelegateCommand(CommandKey.ToggleBreakpoint).DelegateTarget = this.ToggleBreakpointCommand;
      this.commandService.GetDelegateCommand(CommandKey.DeleteAllBreakpoints).DelegateTarget = this.DeleteAllBreakpointsCommand;
    }

    /// <summary>
    /// 要素・リンクに対するヘルプのパスを取得する。
    /// </summary>
    protected override void GetHelpPath(IconViewModel context, Action<string> callback)
    {
      // The help path is resolved asynchronously by the mapper help service and handed to
      // callback.
      var service = this.mapperContext.GetService<IMapperHelpService>();
      service.GetMapperHelpPath(context, this.RelatedModel, callback);
    }

    #region ConfirmAndDelete

    /// <summary>
    /// Counts all selected icons and links for the message, but the delete actions remove only
    /// selected items that are also removable. When both kinds are selected, an option panel lets
    /// the user delete logics, links or both.
    /// </summary>
    protected override void ConfirmAndDelete()
    {
      var count = this.Icons.Filter(icon => icon.IsSelected).Count();
      var linkCount = this.Links.Filter(link => link.IsSelected).Count();
      Action iconDeleteAction = () =>
      {
        foreach (var deleteIcon in this.Icons.Filter(icon => icon.IsSelected && icon.IsRemovable))
        {
          RemoveIcon(deleteIcon);
        }
      };
      Action linkDeleteAction = () =>
      {
        foreach (var deleteLink in this.Links.Filter(link => link.IsSelected && link.IsRemovable))
        {
          RemoveLink(deleteLink);
        }
      };
      // Example: 2 logics and 3 links selected gives the combined dialog with counts 2 and 3.
      // Choosing LogicAndLink deletes icons first, then links.
      if (count > 0 && linkCount > 0)
      {
        //Logic, Linkの両方を選択
        ShowDeleteConfirmDialog(MapperStrings.DeleteLogicsAndLinksTitle,
          string.Format(MapperStrings.DeleteLogicsAndLinksMessage, count, linkCount),
          true,
          option =>
          {
            switch (option)
            {
              case DeleteOption.Logic:
                iconDeleteAction();
                break;
              case DeleteOption.Link:
                linkDeleteAction();
                break;
              case DeleteOption.LogicAndLink:
                iconDeleteAction();
                linkDeleteAction();
                break;
            }
          });
      }
      else if (count > 0)
      {
        //Logicのみ
        ShowDeleteConfirmDialog(MapperStrings.DeleteLogicsTitle,
          string.Format(MapperStrings.DeleteLogicsMessage, count),
          false,
          option =>
          {
            // Single-kind dialogs have no option panel, so the option value passed in is ignored
            // here.
            iconDeleteAction();
          });
      }
      else if (linkCount > 0)
      {
        //Linkのみ
        ShowDeleteConfirmDialog(MapperStrings.DeleteLinksTitle,
          string.Format(MapperStrings.DeleteLinksMessage, linkCount),
          false,
          option =>
          {
            // As above, only links are deleted whatever option is received.
            linkDeleteAction();
          });
      }
    }

    private static void ShowDeleteConfirmDialog(string header, string message, bool useOptionPanel, Action<DeleteOption> deleteAction)
    {
      DeleteOptionPanel optionPanel = null;
      var dialog = new ConfirmDialog(header, message);
      if (useOptionPanel)
      {
        optionPanel = new DeleteOptionPanel();
        dialog.CustomArea.Children.Add(optionPanel);
      }
      dialog.Closed += (s, e) =>
      {
        if (e.Option == ConfirmDialogOption.Yes && deleteAction != null)
        {
          // Without an option panel the callback gets DeleteOption.Logic. Nothing runs unless the
          // dialog closes with Yes.
          deleteAction(useOptionPanel && optionPanel != null ? optionPanel.Option : DeleteOption.Logic);
        }
      };
      dialog.Show(MainContentPanel);
    }

    #endregion

    private void OnLogicAdded(object sender, ContainerModelEventArgs<LogicModel> e)
    {
      // Layer filtering happens inside AddLogicModel, so logics from other layers are ignored.
      this.AddLogicModel(e.Target);
    }

    private void OnLogicRemoved(object sender, ContainerModelEventArgs<LogicModel> e)
    {
      this.RemoveLogicModel(e.Target);
    }

    private void OnLinkAdded(object sender, ContainerModelEventArgs<LinkModel> e)
    {
      // The link view model is built later on the dispatcher, not during the Links add
      // notification.
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        this.AddLinkModel(e.Target);
      });
    }

    private void OnLinkRemoved(object sender, ContainerModelEventArgs<LinkModel> e)
    {
      this.RemoveLinkModel(e.Target);
    }

    private void OnMappingDocumentGridSizeChanged(IField field, FieldValueChangedEventArgs args)
    {
      // The new field value is cast directly to int.
      var newValue = (int)args.NewValue;
      this.GridCanvasViewModel.GridInterval = newValue;
    }

    private void OnGridCommandExecuted(object sender, EventArgs<int> eventArgs)
    {
      // Stores the grid size chosen by a grid command on the document.
      this.MappingDocument.GridSize = eventArgs.Arg;
    }

    private bool AddInputLink(IMapperItemViewModel source, InputConnectorViewModel target)
    {
      // The connector's index tells the document which input of the target logic the link attaches
      // to.
      int inputIndex = target.Index;
      try
      {
        this.MappingDocument.AddLink(source.InputSource, target.OutputTarget, inputIndex, this.layer);
      }
      catch (MappingException e)
      {
        // Failures are shown to the user and reported as false, which lets the array overloads
        // stop at the first rejected link.
        UserNotification.Message(MapperStrings.IllegalMappingError, e.Message);
        return false;
      }
      return true;
    }

    private bool AddInputLink(IMapperItemViewModel source, IMapperItemViewModel target)
    {
      try
      {
        this.MappingDocument.AddLink(source.InputSource, target.OutputTarget, this.layer);
      }
      catch (MappingException e)
      {
        UserNotification.Message(MapperStrings.IllegalMappingError, e.Message);
        return false;
      }
      return true;
    }

    #region AddInputLink
    /// <summary>
    /// Sources go to consecutive connectors of the target's logic, starting at the target
    /// connector. Example: a target at index 1 on a logic with 3 connectors and 4 sources links
    /// sources 0 and 1 to connectors 1 and 2, then stops.
    /// </summary>
    private void AddInputLink(IMapperItemViewModel[] sources, InputConnectorViewModel target)
    {
      var inputIndex = target.Index;
      foreach (var source in sources)
      {
        if (target.Logic.InputConnectors.Length <= inputIndex)
        {
          break;
        }
        if (!this.AddInputLink(source, target.Logic.InputConnectors[inputIndex++]))
        {
          break;
        }
      }
    }

    /// <summary>
    /// sourcesをtargetに接続する。
    /// </summary>
    /// <param name="sources">入力元</param>
    /// <param name="target">入力ノード</param>
    private void AddInputLink(IMapperItemViewModel[] sources, IONodeViewModel target)
    {
      Assert.NotNull(target.Parent, "target's parent");
      var inputIndex = target.Index;
      foreach (var source in sources)
      {
        // Stops when the parent has no more children, so extra sources are left unlinked.
        if (target.Parent.Children.Count <= inputIndex)
        {
          break;
        }
        // Each sibling node from the target's index onward becomes the next target; a failed link
        // ends the loop.
        if (!this.AddInputLink(source, (IMapperItemViewModel)(IONodeViewModel)target.Parent.Children[inputIndex++]))
        {
          break;
        }
      }
    }

    /// <summary>
    /// Sourcesを指定のターゲットの最初に連結する。
    /// </summary>
    /// <param name="sources">入力元</param>
    /// <param name="target">ターゲット</param>
    private void AddInputLink(IMapperItemViewModel[] sources, LogicIconViewModel target)
    {
      // Always starts at connector 0 and stops at the last connector or the first failed link.
      int inputIndex = 0;
      foreach (var source in sources)
      {
        if (target.InputConnectors.Length <= inputIndex)
        {
          break;
        }
        if (!this.AddInputLink(source, target.InputConnectors[inputIndex++]))
        {
          break;
        }
      }
    }

    #endregion
    #region Logic/LinkModelの追加・削除

    /// <summary>
    /// LogikModelの追加。
    /// </summary>
    /// <param name="logicModel"></param>
    private void AddLogicModel(LogicModel logicModel)
    {
      // && binds tighter than ||. A logic matches when this is the default single layer and its
      // layer name is empty, or when its name equals this layer's name.
      if (layer.IsDefaultNameSingleLayer && logicModel.LayerName == "" || logicModel.LayerName == layer.Name)
      { 
        var icon = new LogicIconViewModel(this.DesignerContext, logicModel, this);
        this.AddIcon(icon);
      }
    }

    /// <summary>
    /// LogikModelの削除。
    /// </summary>
    /// <param name="logicModel"></param>
    private void RemoveLogicModel(LogicModel logicModel)
    {
      if (layer.IsDefaultNameSingleLayer && logicModel.LayerName == "" || logicModel.LayerName == layer.Name)
      {
        // The same layer test as AddLogicModel, so only logics that could have an icon here are
        // looked up.
        this.RemoveIcon(this.Icons.FirstOrDefault(icon => icon.RelatedModel == logicModel));
      }
    }

    private void AddLinkModel(LinkModel linkModel)
    {
      if (layer.IsDefaultNameSingleLayer && linkModel.LayerName == "" || linkModel.LayerName == layer.Name)
      {        
        // Every icon is cast to LogicIconViewModel in the search. Link ends are matched on
        // InputSource for the start and OutputTarget for the end.
        var from = (IMapperItemViewModel)this.Icons.Find(icon => ((LogicIconViewModel)icon).InputSource == linkModel.InputSource);
        var to = (IMapperItemViewModel)this.Icons.Find(icon => ((LogicIconViewModel)icon).OutputTarget == linkModel.OutputTarget);

        if (from == null)
        {
          // If no icon matches, bound IO nodes are tried. If neither matches, that end is null
          // when the link view model is built.
          from = this.InputElementNodes.Find(node => node.InputSource == linkModel.InputSource);
        }
        if (to == null)
        {
          to = this.OutputElementNodes.Find(node => node.OutputTarget == linkModel.OutputTarget);
        }
        var vm = new MappingLinkViewModel(linkModel, from, to);
        this.AddLink(vm);
      }
    }

    private void RemoveLinkModel(LinkModel linkModel)
    {
      if (layer.IsDefaultNameSingleLayer && linkModel.LayerName == "" || linkModel.LayerName == layer.Name)
      { 
        // Uses the same layer test as AddLinkModel before searching Links for the matching view
        // model.
        RemoveLink(this.Links.Find(link => link.RelatedModel == linkModel));
      }
    }
    #endregion

    #region Paste

    /// <summary>
    /// 指定したロジックのコピーを作ります。
    /// </summary>
    /// <param name="source">コピー元</param>
    private LogicModel CopyLogicModel(LogicModel source)
    {
      // Builds a fresh model from the configurator for the source's class name and this document's
      // mapping type. It then overwrites the new model's fields with the source's field values and
      // adds any fields it lacks as copies.
      var logicService = this.mapperContext.GetService<ILogicConfiguratorService>();
      var configrator = logicService.GetLogicConfigrator(source.ClassName,
        this.MappingDocument.MappingType.Expression());
      LogicModel copy = configrator.CreateLogicModel(this.MappingDocument, null);
      foreach (var field in source.Fields.Values)
      {
        if (copy.Fields.ContainsKey(field.Name))
        {
          copy.Fields[field.Name].Value = field.Value;
        }
        else
        {
          copy.AddField(field.Copy());
        }
      }
      // The copy always belongs to this canvas's layer, so AddLogicModel will show it here.
      if (layer.IsDefaultNameSingleLayer)
      {
        copy.LayerName = "";
      }
      else
      {
        copy.LayerName = this.Layer.Name;
      }
      copy.Properties = source.Properties;
      copy.InputTypes = source.InputTypes;
      // The copy is not yet in Logics, so it never matches itself. Example: if logics on the layer
      // sit at (100,100) and (115,115), a copy starting at (100,100) ends at (130,130).
      while (this.MappingDocument.Logics.Children.Find(logic => logic.LayerName == copy.LayerName && logic.LocationX == copy.LocationX && logic.LocationY == copy.LocationY)
        != null)
      {
        copy.LocationX += 15;
        copy.LocationY += 15;
      }
      return copy;
    }

    /// <summary>
    /// Only output links between two copied logics are rebuilt, with the same connector index and
    /// on this layer. Links to logics outside the selection, or to targets that are not logics, are
    /// not copied.
    /// </summary>
    private void CopyLinks(LogicModel[] sources, Dictionary<LogicModel, LogicModel> copySource)
    {
      foreach (LogicModel source in sources)
      {
        foreach (LinkModel outputLink in source.OutputLinks)
        {
          if (outputLink.OutputTarget is LogicModel && copySource.ContainsKey((LogicModel)outputLink.OutputTarget))
          {
            this.MappingDocument.AddLink(copySource[source], copySource[(LogicModel)outputLink.OutputTarget], outputLink.ConnectorIndex, this.Layer);
          }
        }
      }
    }
    #endregion
  }

}
