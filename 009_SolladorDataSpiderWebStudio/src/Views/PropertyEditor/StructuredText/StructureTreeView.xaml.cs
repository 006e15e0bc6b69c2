/*
 * Hosts the Structured Text tree and turns mouse and drag events on its NodePanel items into
 * view-model calls and public events. A click manager detects double-clicks on a node and raises
 * NodeDoubleClick, and right-clicks select the node and raise NodeRightClick. During a drag,
 * DragOver picks Before, Into or After from the pointer's height within the target panel, and Drop
 * hands that choice to the IWizardViewModel in DataContext. ItemsSource is forwarded to the inner
 * Tree, and IsOutput chooses between the input and output node templates.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.DragDrop;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	/// <summary>
	/// Structured Text エディタのツリービューを表すコントロールです。
	/// </summary>
	public partial class StructureTreeView : UserControl
	{
        /// <summary>
        /// The default is Read, and DragOver passes this value to the StructuredTextUtil move
        /// checks.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty =
			DependencyProperty.Register("OperationMode", typeof(OperationMode), typeof(StructureTreeView), new PropertyMetadata(OperationMode.Read));

        /// <summary>
        /// The default is false, which matches the input template that the constructor installs.
        /// </summary>
        public static readonly DependencyProperty IsOutputProperty =
			DependencyProperty.Register("IsOutput", typeof(bool), typeof(StructureTreeView), new PropertyMetadata(new PropertyChangedCallback(OnIsOutputChanged)));

        public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(StructureTreeView), new PropertyMetadata(new PropertyChangedCallback(OnItemsSourceChanged)));

		/// <summary>
		/// Raised from the click manager's DoubleClick with the clicked NodePanel as sender.
		/// </summary>
		public event EventHandler<NodeClickEventArgs> NodeDoubleClick;
		public event EventHandler<NodeClickEventArgs> NodeRightClick;
		private readonly MouseClickManager mouseClickManager;
		private TreeType treeType;

		/// <summary>
		/// <see cref="StructureTreeView"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public StructureTreeView()
		{
			this.InitializeComponent();

			// Left button presses on nodes are routed to this manager through
			// NodePanel_MouseLeftButtonDown, and it reports double-clicks through its DoubleClick
			// event.
			this.mouseClickManager = new MouseClickManager(this, 500);
			this.mouseClickManager.ButtonDownOnly = true;
			this.mouseClickManager.DoubleClick += new MouseButtonEventHandler(MouseClickManager_DoubleClick);
			// The IsOutput callback runs only when the value changes away from its default of
			// false, so the input template has to be installed here or the tree would have no item
			// template until IsOutput became true.
			InitTreeView(this, false);
		}

		/// <summary>
		/// ツリーのタイプを取得または設定します。
		/// </summary>
		public TreeType TreeType
		{
			get
			{
				return this.treeType;
			}
			set
			{
				this.treeType = value;
			}
		}

		/// <summary>
		/// Operation モードを取得または設定します。
		/// </summary>
		public OperationMode OperationMode
		{
            get
            {
                return (OperationMode)this.GetValue(OperationModeProperty);
            }
            set
            {
                this.SetValue(OperationModeProperty, value);
            }
		}

		/// <summary>
		/// 出力かどうかを取得または設定します。
		/// </summary>
		public bool IsOutput
		{
            get
            {
                return (bool)this.GetValue(IsOutputProperty);
            }
            set
            {
                this.SetValue(IsOutputProperty, value);
            }
		}

        /// <summary>
        /// ツリービューの ItemsSource
        /// </summary>
		public IEnumerable ItemsSource
		{
            get
            {
                return (IEnumerable)this.GetValue(ItemsSourceProperty);
            }
            set
            {
                this.SetValue(ItemsSourceProperty, value);
            }
		}

        /// <summary>
        /// ツリービューの SelectedItem
        /// </summary>
		public ITreeNode SelectedItem
		{
			get
			{
				// Tree items are expected to implement ITreeNode; this cast fails if they do not.
				return (ITreeNode)this.Tree.SelectedItem;
			}
		}

		/// <summary>
		/// <see cref="IWizardViewModel"/>
		/// </summary>
		private IWizardViewModel ViewModel
		{
			get
			{
				// The handlers below need DataContext to be an IWizardViewModel, because both
				// selection changes and drops go through it.
				return (IWizardViewModel)this.DataContext;
			}
		}

		/// <summary>
		/// ツリービューの SelectedItemChanged イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void StructureTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Each selection change passes the newly selected node to the view model so it can
			// refresh its selected-node info.
			this.ViewModel.ResetSelectedNodeInfo((ITreeNode)this.Tree.SelectedItem);
		}

		/// <summary>
		/// ダブルクリックイベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void MouseClickManager_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (this.NodeDoubleClick != null)
			{
				// The sender is the NodePanel that the click manager was given in
				// NodePanel_MouseLeftButtonDown.
				this.NodeDoubleClick(this, new NodeClickEventArgs((NodePanel)sender));
			}
		}

		/// <summary>
		/// NodePanel の MouseLeftButtonDown を処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void NodePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.mouseClickManager.HandleMouseLeftButtonDown(sender, e);
		}

		/// <summary>
		/// ツリービューの MouseRightButtonDown イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void NodePanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Marking the event handled stops the routed right-click from bubbling to ancestor
			// elements.
			e.Handled = true;

			NodePanel nodePanel = (NodePanel)sender;
			ITreeNode node = (ITreeNode)nodePanel.DataContext;
			// The node is selected before NodeRightClick fires, so handlers run with the
			// right-clicked node as the selected one.
			node.IsSelected = true;

			if (this.NodeRightClick != null)
			{
				this.NodeRightClick(this, new NodeClickEventArgs(nodePanel));
			}
		}

		/// <summary>
		/// ドラック開始ハンドラです。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void DragSource_DragStart(object sender, DragDropStartEventArgs e)
		{
			NodePanel nodePanel = (NodePanel)e.DragSource;
			ITreeNode node = nodePanel.Node;
			// Root nodes cannot be dragged, so cancelling here stops any drag operation from
			// starting on them.
			if (node is IRootNode)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// ドロップポジション ハンドラです。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void DragSource_DragOver(object sender, DragDropMoveEventArgs e)
		{
			// Hovering over the dragged panel itself, or over anything that is not a NodePanel,
			// changes no drop marker.
			if (e.DropTarget is NodePanel && e.DropTarget != e.DragSource)
			{
				NodePanel dragNode = (NodePanel)e.DragSource;
				NodePanel dropNode = (NodePanel)e.DropTarget;

				// The panel is split into equal thirds by height. For a height of 30, Y = 5 is
				// below 10 (Before), Y = 15 is below 20 (Into), and Y = 25 is After. If the move
				// check for that zone fails, DropPosition keeps whatever value it already had.
				Point point = e.GetPosition(dropNode);
				double h = dropNode.RenderSize.Height;
				if (point.Y < h / 3d)
				{
					if (StructuredTextUtil.CanMoveBefore(dragNode.Node, dropNode.Node, this.OperationMode))
					{
						dropNode.DropPosition = DropPosition.Before;
					}
				}
				else if (point.Y < h / 3d * 2d)
				{
					if (StructuredTextUtil.CanMoveInto(dragNode.Node, dropNode.Node, this.OperationMode))
					{
						dropNode.DropPosition = DropPosition.Into;
					}
				}
				else
				{
					if (StructuredTextUtil.CanMoveAfter(dragNode.Node, dropNode.Node, this.OperationMode))
					{
						dropNode.DropPosition = DropPosition.After;
					}
				}
			}
		}

		/// <summary>
		/// ドラック リーブ ハンドラです。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void DragSource_DragLeave(object sender, DragDropEventArgs e)
		{
			if (e.DropTarget is NodePanel)
			{
				NodePanel dropNode = (NodePanel)e.DropTarget;
				// Clears the marker left by DragOver once the pointer leaves the panel.
				dropNode.DropPosition = DropPosition.None;
			}
		}

		/// <summary>
		/// それぞれのノードの Drop イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void DragSource_Drop(object sender, DropEventArgs e)
		{
			if (e.DropTarget is NodePanel)
			{
				NodePanel dragNode = (NodePanel)e.DragSource;
				NodePanel dropNode = (NodePanel)e.DropTarget;
				// The view model receives the position last set by DragOver, and the marker is
				// cleared afterwards so the panel stops showing it.
				this.ViewModel.Drop(dragNode.Node, dropNode.Node, dropNode.DropPosition);
				dropNode.DropPosition = DropPosition.None;
			}
		}

		/// <summary>
		/// ツリービューの ItemsSourceChanged イベントを処理します。
		/// </summary>
		/// <param name="d">コントロール</param>
		/// <param name="e">依存関係プロパティが変更されたときに発生するイベント</param>
		private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StructureTreeView self = (StructureTreeView)d;
			// The tree inside the control displays whatever collection is bound to this property.
			self.Tree.ItemsSource = (IEnumerable)e.NewValue;
		}

		/// <summary>
		/// ツリービューの OnIsOutputChanged イベントを処理します。
		/// </summary>
		/// <param name="d">コントロール</param>
		/// <param name="e">依存関係プロパティが変更されたときに発生するイベント</param>
		private static void OnIsOutputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			bool isOutput = (bool)e.NewValue;
			StructureTreeView self = (StructureTreeView)d;
			InitTreeView(self, isOutput);
		}

		/// <summary>
		/// Gives the tree the node template of the input or the output side.
		/// </summary>
		private static void InitTreeView(StructureTreeView treeView, bool isOutput)
		{
			// Both keys must exist in this control's Resources, or the cast yields a null
			// template.
			treeView.Tree.ItemTemplate = (DataTemplate)treeView.Resources[isOutput ? "OutputNodeTemplate" : "InputNodeTemplate"];
		}
	}

	/// <summary>
	/// Carries the NodePanel that was clicked, so handlers of NodeDoubleClick and NodeRightClick
	/// can reach its node.
	/// </summary>
	public class NodeClickEventArgs : EventArgs
	{
		private readonly NodePanel nodePanel;

		public NodeClickEventArgs(NodePanel nodePanel)
		{
			this.nodePanel = nodePanel;
		}

		public NodePanel NodePanel
		{
			get
			{
				return this.nodePanel;
			}
		}
	}
}
