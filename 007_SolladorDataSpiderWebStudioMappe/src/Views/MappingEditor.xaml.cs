namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
    using Sollador.DataSpider.WebStudio.Mapper.Views.Editor;
    using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Infragistics.DragDrop;
    using Sollador.DataSpider.WebStudio.Designer.Views;
    using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
    using Sollador.DataSpider.Framework.Assertion;

    /// <summary>
    /// 매핑 설정을 위한 <see cref="IEditor"/>의 구현체입니다.
    /// </summary>
    public partial class MappingEditor : UserControl, IEditor, IDisposable
    {
        /// <summary>
        /// 마우스가 클릭되었을 때 이벤트를 발생시키는 이벤트 관리자입니다.
        /// </summary>
        private MouseClickManager mouseClickManager;
        private MappingCanvas currentCanvas;
        private bool disposed;

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        public MappingEditor()
        {
            this.InitializeComponent();

            this.mouseClickManager = new MouseClickManager(this, 500);
            this.mouseClickManager.AddControl(this.InputSplitter);
            this.mouseClickManager.Click += this.OnMouseClickManagerClick;

            this.InputTree.VerticalScrollValueChanged += this.OnInputTreeOnVerticalScrollValueChanged;
            this.OutputTree.VerticalScrollValueChanged += this.OnOutputTreeOnVerticalScrollValueChanged;
            this.SizeChanged += this.OnSizeChangedEventHandler;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            // Handlers are detached before the canvas is disposed; the disposed flag makes any
            // later call do nothing.
            this.mouseClickManager.Click -= this.OnMouseClickManagerClick;
            this.InputTree.VerticalScrollValueChanged -= this.OnInputTreeOnVerticalScrollValueChanged;
            this.OutputTree.VerticalScrollValueChanged -= this.OnOutputTreeOnVerticalScrollValueChanged;
            this.SizeChanged -= this.OnSizeChangedEventHandler;

            this.Canvas.Dispose();

            GC.SuppressFinalize(this);

            this.disposed = true;
        }

        /// <inheritdoc/>
        public EditorCanvas Canvas
        {
            get { return this.currentCanvas; }
        }

        /// <inheritdoc/>
        public IEditorViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<IEditorViewModel>(this); }
        }

        /// <inheritdoc/>
        public void Activate()
        {
            if (this.currentCanvas != null)
            {
                // Queuing the redraw lets the editor finish layout first, so line end points are
                // computed from final positions.
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.currentCanvas.AdjustEndPoints();
                });
            }

            this.Dispatcher.BeginInvoke(() =>
            {
                // Every layer canvas is initialized and focused in tab order, so the last tab's
                // canvas ends up holding focus.
                var tabCanvases = this.LayersTab.Items.Cast<object>().Select(item => ((TabItem)item).Content);
                foreach (MappingCanvas canvas in tabCanvases)
                {
                    canvas.InitCanvas();
                    canvas.Focus();
                }
            });
        }

        /// <summary>
        /// <see cref="LayerItemsProperty"/> 의존성 속성입니다.
        /// </summary>
        public static readonly DependencyProperty LayerItemsProperty =
            DependencyProperty.Register("LayerItems"
                                        , typeof(IEnumerable)
                                        , typeof(MappingEditor)
                                        , new PropertyMetadata((d, e) => ((MappingEditor)d).OnLayerItemsPropertyChanged((IEnumerable)e.NewValue))
                                        );

        /// <summary>
        /// <see cref="MappingDesignerViewModel.Layers"/>의 속성 값입니다.
        /// </summary>
        public IEnumerable LayerItems
        {
            get { return (IEnumerable)this.GetValue(LayerItemsProperty); }
            set { this.SetValue(LayerItemsProperty, value); }
        }

        /// <summary>
        /// <see cref="EditTargetProperty"/> 의존성 속성입니다.
        /// </summary>
        public static readonly DependencyProperty EditTargetProperty =
            DependencyProperty.Register("EditTarget"
                                        , typeof(IMapperPartViewModel)
                                        , typeof(MappingEditor)
                                        , new PropertyMetadata(null)
                                        );

        /// <summary>
        /// 현재 편집 대상입니다.
        /// </summary>
        public IMapperPartViewModel EditTarget
        {
            get { return (IMapperPartViewModel)this.GetValue(EditTargetProperty); }
            set { this.SetValue(EditTargetProperty, value); }
        }

        /// <summary>
        /// 항목 갯수에 따라 레이어를 동적 생성하게 합니다.
        /// 생성된 레이어가 가리키는 항목은 기본적으로 1번 index에 위치하는 항목이 됩니다.
        /// </summary>
        /// <param name="layerItems">레이어의 항목 리스트</param>
        private void OnLayerItemsPropertyChanged(IEnumerable layerItems)
        {
            // Layers from the initial list are appended in order (index -1), so tab positions
            // match item positions in the collection.
            foreach (var item in layerItems)
            {
                this.AddLayer(item, -1);
            }

            // LayersTab must hold at least one tab here; an empty layer list makes Items[0] throw.
            // The first layer becomes the current canvas before any tab selection event assigns
            // it.
            this.currentCanvas = (MappingCanvas)((TabItem)this.LayersTab.Items[0]).Content;

            var observable = layerItems as INotifyCollectionChanged;
            if (observable != null)
            {
                // The handler is attached anonymously and is never detached, so a second
                // assignment of LayerItems adds a second set of tabs and a second handler on any
                // collection that was already bound.
                observable.CollectionChanged += delegate(object s, NotifyCollectionChangedEventArgs e)
                    {
                        switch (e.Action)
                        {
                            // Only Add and Remove are handled; Replace, Move and Reset leave the
                            // tabs unchanged.
                            case NotifyCollectionChangedAction.Add:
                                // Each new item is inserted at NewStartingIndex plus its offset,
                                // keeping tab order equal to collection order; for example three
                                // items added at index 2 land at tabs 2, 3 and 4.
                                var index = e.NewStartingIndex;
                                TabItem tabItem = null;
                                foreach (var item in e.NewItems)
                                {
                                    var newTabItem = this.AddLayer(item, index++);
                                    if (tabItem == null)
                                    {
                                        tabItem = newTabItem;
                                    }
                                }

                                // Only the first tab of the added batch is selected, and only when
                                // it differs from the current selection, so SelectionChanged does
                                // not fire again for a tab that is already selected.
                                if (this.LayersTab.SelectedItem != tabItem)
                                {
                                    this.LayersTab.SelectedItem = tabItem;
                                }

                                break;
                            case NotifyCollectionChangedAction.Remove:
                                // Every removal uses the same OldStartingIndex, because each
                                // RemoveAt shifts the following tabs down by one; removing two
                                // items starting at 3 removes tab 3 twice.
                                foreach (var item in e.OldItems)
                                {
                                    this.RemoveLayerAt(e.OldStartingIndex);
                                }

                                break;
                        }
                    };
            }
        }

        /// <summary>
        /// 메핑 에디터 캔버스를 초기화 합니다.
        /// </summary>
        /// <param name="canvas">에디터 캔버스</param>
        private void SetupEditor(MappingCanvas canvas)
        {
            // The flag is captured by the Loaded handler so the scroll bar hooks and InitCanvas
            // run only once per canvas, even though Loaded fires again each time the tab content
            // is reloaded into the tree.
            bool editorInitialized = false;
            canvas.ScrollViewer.Loaded += delegate(object s1, RoutedEventArgs e1)
                {
                    if (editorInitialized)
                    {
                        return;
                    }

                    // The scroll bars are only reachable after the ScrollViewer template is
                    // applied, which is why this lookup waits for Loaded.
                    var verticalSb = canvas.ScrollViewer.GetScrollBars().Vertical;
                    verticalSb.ValueChanged += delegate(object s2, RoutedPropertyChangedEventArgs<double> e2)
                    {
                        if (this.currentCanvas != null)
                        {
                            // Redrawing is queued on the dispatcher so end points are recomputed
                            // after layout has applied the new scroll offset.
                            this.Dispatcher.BeginInvoke(() =>
                            {
                                canvas.AdjustEndPoints();
                            });
                        }
                    };

                    var horizontalSb = canvas.ScrollViewer.GetScrollBars().Horizontal;
                    horizontalSb.ValueChanged += delegate(object s2, RoutedPropertyChangedEventArgs<double> e2)
                    {
                        if (this.currentCanvas != null)
                        {
                            this.Dispatcher.BeginInvoke(() =>
                            {
                                canvas.AdjustEndPoints();
                            });
                        }
                    };

                    // InitCanvas runs after the scroll handlers are attached, so a scroll raised
                    // during initialization still triggers a redraw.
                    canvas.InitCanvas();
                    editorInitialized = true;
                };
        }

        /// <summary>
        /// 레이어를 삽입합니다.단 기본적으로 배치 동작이 포함 되어 있지는 않습니다.
        /// </summary>
        /// <param name="layerItem">for DataContext</param>
        /// <param name="index">움직일 Layer</param>
        /// <returns>Added TabItem</returns>
        private TabItem AddLayer(object layerItem, int index = -1)
        {
            // Each layer gets its own canvas from the template, but every canvas shares the single
            // input and output tree panels.
            var newMappingCanvas = (MappingCanvas)((DataTemplate)this.Resources["EditorTemplate"]).LoadContent();
            newMappingCanvas.InputTreePanel = this.InputTree;
            newMappingCanvas.OutputTreePanel = this.OutputTree;
            newMappingCanvas.IconDropped += this.OnCanvasIconDropped;
            newMappingCanvas.DataContext = layerItem;

            var newTabItem = (TabItem)((DataTemplate)this.Resources["EditableTabItem"]).LoadContent();
            newTabItem.Content = newMappingCanvas;
            newTabItem.Header = layerItem;
            if (index >= 0)
            {
                this.LayersTab.Items.Insert(index, newTabItem);
            }
            else
            {
                this.LayersTab.Items.Add(newTabItem);
            }

            // GotFocus is hooked after the tab is inserted; RemoveLayerAt unhooks both this
            // handler and IconDropped, so the two methods must be kept in step.
            newMappingCanvas.GotFocus += this.OnLayerGotFocus;

            // SetupEditor only registers a Loaded handler, so the canvas is not initialized until
            // it is actually loaded.
            this.SetupEditor(newMappingCanvas);
            return newTabItem;
        }

        /// <summary>
        /// 레이어를 제거합니다.
        /// </summary>
        /// <param name="index">삭제할 Layer index</param>
        private void RemoveLayerAt(int index)
        {
            var item = (TabItem)this.LayersTab.Items[index];
            var canvas = (MappingCanvas)item.Content;
            canvas.GotFocus -= this.OnLayerGotFocus;
            canvas.IconDropped -= this.OnCanvasIconDropped;

            this.LayersTab.Items.RemoveAt(index);
        }

        /// <summary>
        /// 레이어에 GotFocus가 발생 하면 EditTarget를 설정 합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnLayerGotFocus(object sender, RoutedEventArgs e)
        {
            this.EditTarget = (IMapperPartViewModel)((MappingCanvas)sender).DataContext;
        }

        /// <summary>
        /// 트리에 GotFocus가 발생 하면 EditTarget를 설정 합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnTreeGotFocus(object sender, RoutedEventArgs e)
        {
            this.EditTarget = (IMapperPartViewModel)((MappingTreePanel)sender).DataContext;
        }

        /// <summary>
        /// 줄일수도 있는 패널을 제어하기 위한 구현입니다.
        /// 더블 클릭을 했을 때 줄이면서 Width 값을 저장하고 있다가
        /// 다시 발생하면 저장된 Width 값을 반영합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnMouseClickManagerClick(object sender, MouseButtonEventArgs e)
        {
            // MouseClickManager is built with 500 as its interval and only the splitter is
            // registered with it, so only splitter clicks reach this check.
            var splitter = e.OriginalSource as GridSplitter;
            if (splitter == this.InputSplitter)
            {
                // A width of 0 means collapsed; any positive width collapses the column, and
                // reopening always restores 200 pixels rather than the width it had before.
                if (this.InputColumn.Width.Value > 0.0)
                {
                    this.InputColumn.Width = new GridLength(0);
                }
                else
                {
                    this.InputColumn.Width = new GridLength(200);
                }
            }
        }

        /// <summary>
        /// Sizing이 발생했을 때 연결선을 다시 그리도록 합니다.
        /// </summary>
        /// <param name="s">이벤트 처리기 발생자</param>
        /// <param name="e">이벤트에 대한 보고 되는 정보</param>
        private void OnSizeChangedEventHandler(object s, SizeChangedEventArgs e)
        {
            if (this.currentCanvas != null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.currentCanvas.AdjustEndPoints();
                });
            }
        }

        /// <summary>
        /// 출력 노드의 스크롤 바가 스크롤 되었을 때 연결선을 다시 그리도록 합니다.
        /// </summary>
        /// <param name="s">이벤트 처리기 발생자</param>
        /// <param name="e">이벤트에 대한 보고 되는 정보</param>
        private void OnOutputTreeOnVerticalScrollValueChanged(object s, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.currentCanvas != null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.currentCanvas.AdjustEndPoints();
                });
            }
        }

        /// <summary>
        /// 입력 노드의 스크롤 바가 스크롤 되었을 때 연결선을 다시 그리도록 합니다.
        /// </summary>
        /// <param name="s">이벤트 처리기 발생자</param>
        /// <param name="e">이벤트에 대한 보고 되는 정보</param>
        private void OnInputTreeOnVerticalScrollValueChanged(object s, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.currentCanvas != null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.currentCanvas.AdjustEndPoints();
                });
            }
        }

        /// <summary>
        /// 트리 항목에 Drop이 발생했을때가 발생하면 캔버스에 이를 추가합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnTreeItemDrop(object sender, DropEventArgs e)
        {
            try
            {
                if (e.DropTarget is MappingTreeItemPanel)
                {
                    ////빈 영역이 아닌 기존 트리 항목에 Drop이 일어난 경우
                    var sourceTreeItemPanel = (MappingTreeItemPanel)e.DragSource;
                    var targetTreeItemPanel = (MappingTreeItemPanel)e.DropTarget;

                    // An input item dropped on an output item creates a link; an output item
                    // dropped on an input item matches neither branch and is ignored.
                    if (sourceTreeItemPanel.IsOutput == false && targetTreeItemPanel.IsOutput == true)
                    {
                        ////다른 트리끼리 인 경우에는 링크 추가
                        this.AddInputLink(sourceTreeItemPanel, targetTreeItemPanel);
                    }
                    else if (sourceTreeItemPanel.IsOutput == targetTreeItemPanel.IsOutput)
                    {
                        ////같은 트리 내에서 순서 변경을 하거나 src를 dest의 parent로 바꾸는 경우
                        var targetTreePanel = targetTreeItemPanel.FindParent<MappingTreePanel>();
                        targetTreePanel.OnTreeItemDropOnTreeItem(sender, e);
                    }
                }
                else if (e.DropTarget is ImageIcon)
                {
                    var dropTarget = (ImageIcon)e.DropTarget;
                    MappingTreeItemPanel dragSource = (MappingTreeItemPanel)e.DragSource;
                    AddInputLink(dragSource, dropTarget);
                }
                else if (e.DropTarget is InputConnector)
                {
                    var dropTarget = (InputConnector)e.DropTarget;
                    MappingTreeItemPanel dragSource = (MappingTreeItemPanel)e.DragSource;
                    AddInputLink(dragSource, dropTarget);
                }
                else if (e.DropTarget is IMappingTreeView)
                {
                    ////트리 항목이 아닌 트리 자체에 Drop이 일어난 경우
                    ((IMappingTreeView)e.DropTarget).OnTreeItemDrop(sender, e);
                }
            }
            catch (Exception error)
            {
                var errorDialog = new ErrorDialog(error);
                errorDialog.ShowError();
            }
        }

        /// <summary>
        /// Input트리 아이템을 출력 아이템이나 아이콘으로 연결 합니다.
        /// </summary>
        /// <param name="sourceTreeItemPanel">원본 항목</param>
        /// <param name="outputTarget">Drop된 항목</param>
        private void AddInputLink(MappingTreeItemPanel sourceTreeItemPanel, FrameworkElement outputTarget)
        {
            dynamic param = null;

            var seletedInputNodes = InputTree.SelectedItems.OfType<IONodeViewModel>();
            // When more than one input node is selected, all of them are linked in RowIndex order
            // and the dragged item itself is not used.
            if (seletedInputNodes.Count() > 1)
            {
                var input = seletedInputNodes.OrderBy(item => item.RowIndex).ToArray();
                param = new
                {
                    From = input,
                    To = outputTarget.DataContext
                };
            }
            else
            {
                param = new
                {
                    From = sourceTreeItemPanel.DataContext,
                    To = outputTarget.DataContext
                };
            }

            // The command is executed only when it exists and accepts the parameter; otherwise the
            // drop does nothing.
            if (!(this.currentCanvas.AddInputLinkCommand != null && this.currentCanvas.AddInputLinkCommand.CanExecute(param)))
            {
                return;
            }

            this.currentCanvas.AddInputLinkCommand.Execute(param);
        }

        /// <summary>
        /// 항목이 두 트리중 하나의 오른쪽에서 Drag되어 나가면 발생합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnTreeItemDragLeave(object sender, DragDropEventArgs e)
        {
            try
            {
                if (e.DropTarget is IMappingTreeView)
                {
                    ////트리 항목이 아닌 트리 자체에서 DragLeave 발생한 경우
                    ((IMappingTreeView)e.DropTarget).OnTreeItemDragLeave(sender, e);
                }
                else if (e.DropTarget is MappingTreeItemPanel)
                {
                    ////빈 영역이 아닌 기존 트리 항목에서 DragLeave 발생한 경우
                    var sourceTreeItemPanel = (MappingTreeItemPanel)e.DragSource;
                    var targetTreeItemPanel = (MappingTreeItemPanel)e.DropTarget;

                    // Drag feedback is forwarded only while the source and target are in the same
                    // tree, which matches the same-tree branch of the drop handler.
                    if (sourceTreeItemPanel.IsOutput != targetTreeItemPanel.IsOutput)
                    {
                        return;
                    }

                    var targetTreePanel = targetTreeItemPanel.FindParent<MappingTreePanel>();
                    targetTreePanel.OnTreeItemDragLeaveOnTreeItem(sender, e);
                }
            }
            catch (Exception error)
            {
                var errorDialog = new ErrorDialog(error);
                errorDialog.ShowError();
            }
        }

        /// <summary>
        /// 항목이 두 트리중 하나의 왼쪽에서 Drag되어 나가면 발생합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnTreeItemDragOver(object sender, DragDropMoveEventArgs e)
        {
            try
            {
                if (e.DropTarget is IMappingTreeView)
                {
                    ////트리 항목이 아닌 트리 자체에서 DragOver 발생한 경우
                    ((IMappingTreeView)e.DropTarget).OnTreeItemDragOver(sender, e);
                }
                else if (e.DropTarget is MappingTreeItemPanel)
                {
                    ////빈 영역이 아닌 기존 트리 항목에서 DragOver 발생한 경우
                    var sourceTreeItemPanel = (MappingTreeItemPanel)e.DragSource;
                    var targetTreeItemPanel = (MappingTreeItemPanel)e.DropTarget;

                    if (sourceTreeItemPanel.IsOutput != targetTreeItemPanel.IsOutput)
                    {
                        return;
                    }

                    var targetTreePanel = targetTreeItemPanel.FindParent<MappingTreePanel>();
                    targetTreePanel.OnTreeItemDragOverOnTreeItem(sender, e);
                }
            }
            catch (Exception error)
            {
                var errorDialog = new ErrorDialog(error);
                errorDialog.ShowError();
            }
        }

        /// <summary>
        /// Icon Panel에서 Mapping Panel로 Drop이 일어난 경우 이벤트 전달
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnCanvasIconDropped(object sender, DropEventArgs e)
        {
            try
            {
                var imageIcon = e.DragSource as ImageIcon;
                // Only icon drags are expected here; any other drag source fails the assertion and
                // is reported through the error dialog.
                Assert.NotNull(imageIcon, "DragSouce as ImageIcon");

                if (e.DropTarget is MappingTreeItemPanel)
                {
                    var treeItemPanel = (MappingTreeItemPanel)e.DropTarget;
                    // An icon can be linked only to an output tree item; drops on input items are
                    // ignored.
                    if (treeItemPanel.IsOutput == true)
                    {
                        this.currentCanvas.AddMappingLink(imageIcon, treeItemPanel);
                    }
                }
            }
            catch (Exception error)
            {
                var errorDialog = new ErrorDialog(error);
                errorDialog.ShowError();
            }
        }

        /// <summary>
        /// 레이어가 전환 되었을 때 처리기 입니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OnLayersTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Exactly one canvas is active at a time: the previous one is switched off before the
            // selected one is switched on.
            if (this.currentCanvas != null)
            {
                this.currentCanvas.IsActive = false;
            }

            // This assumes SelectedContent is always a MappingCanvas; a null selection would throw
            // on the next line.
            this.currentCanvas = (MappingCanvas)this.LayersTab.SelectedContent;
            this.currentCanvas.IsActive = true;

            // Focus is queued so it runs after the new tab content is shown; that focus then sets
            // EditTarget through OnLayerGotFocus.
            this.Dispatcher.BeginInvoke(() =>
            {
                this.currentCanvas.Focus();                
            });
        }

        /// <summary>
        /// InputTreeItem의 오른 버튼 눌림에 대한 이벤트 처리기 입니다.
        /// Selected 된 항목이 ContextMenu 대상이 될수 있도록 조정 합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void InputTreeItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var sourceTreeItem = (MappingTreeNodeViewModel)((MappingTreeItemPanel)sender).DataContext;
            // Right-clicking an item that is not selected replaces the current selection with that
            // item, so the context menu acts on it; right-clicking an already selected item keeps
            // a multi-selection.
            if (sourceTreeItem.IsSelected == false)
            {
                InputTree.InputTreeView.SelectedItems.Clear();
                sourceTreeItem.IsSelected = true;
            }
        }

        /// <summary>
        /// OutputTreeItem의 오른 버튼 눌림에 대한 이벤트 처리기 입니다.
        /// Selected 된 항목이 ContextMenu 대상이 될수 있도록 조정 합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void OutputTreeItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var sourceTreeItem = (MappingTreeNodeViewModel)((MappingTreeItemPanel)sender).DataContext;
            if (sourceTreeItem.IsSelected == false)
            {
                // The output panel's selection is cleared through its own InputTreeView member.
                OutputTree.InputTreeView.SelectedItems.Clear();
                sourceTreeItem.IsSelected = true;
            }
        }

        /// <summary>
        /// 오른 버튼 눌림에 대한 이벤트 처리기 입니다.
        /// 오른 버튼 누름에 대응하여 Selection을 조정 합니다.
        /// </summary>
        /// <param name="sender">이벤트 처리기 소스</param>
        /// <param name="e">이벤트에 대한 보고된 정보</param>
        private void HandleMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An element that is already selected is left alone, so right-clicking does not
            // collapse a multi-selection on the canvas.
            if (this.Canvas.IsSelected(sender))
            {
                return;
            }

            this.Canvas.Select((FrameworkElement)sender);
        }
    }
}
