using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Menus;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
	public partial class HistoryTreeView : UserControl
	{
		public event EventHandler<NodeSelectionEventArgs> SelectedNodesCollectionChanged = (sender, args) => { };

		public HistoryTreeView()
		{
			InitializeComponent();

			Loaded += OnLoaded;
		}

		public HistoryTreeViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<HistoryTreeViewModel>(this); }
		}

		/// <summary>
		/// One-time wiring. The handler detaches itself, so loading the control again does not
		/// subscribe twice to the view model.
		/// </summary>
		void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			HistoryTree.ItemsSource = ViewModel.HistoryTreeNodes;
			LayoutRoot.DataContext = ViewModel;

			ViewModel.SelectedNodeChanged += OnViewModelSelectedNodeChanged;
			ViewModel.HistoryTreeNodeAdded += OnViewModelHistoryTreeNodeAdded;

			Loaded -= OnLoaded;
		}

		public void Dispose()
		{
			HistoryTree.SelectedNodesCollectionChanged -= OnHistoryTreeSelectedNodesCollectionChanged;
			HistoryTree.MouseRightButtonDown -= OnHistoryTreeMouseRightButtonDown;
			ViewModel.SelectedNodeChanged -= OnViewModelSelectedNodeChanged;
			ViewModel.HistoryTreeNodeAdded -= OnViewModelHistoryTreeNodeAdded;
			ViewModel.Dispose();
		}
		
		void OnHistoryTreeMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The remove command is enabled only if a node is already selected when the right
			// click happens.
			ViewModel.IsRemoveCommandEnabled = ViewModel.SelectedNode != null;
		}

		void OnViewModelSelectedNodeChanged(object sender, EventArgs<HistoryTreeNode> e)
		{
			// Cleared first so only the target ends up selected. A target that is not in the tree
			// leaves the selection empty.
			HistoryTree.SelectionSettings.SelectedNodes.Clear();
			SetSelectedNode(HistoryTree.Nodes, e.Arg);
		}

		void OnViewModelHistoryTreeNodeAdded(object sender, EventArgs<HistoryTreeNode> e)
		{
			ControlUtil.FindParent<DesignerPane>(this);
		}

		/// <summary>
		/// Listeners get the raw event before the view model is updated. Only the first selected
		/// node is used, and an empty selection passes null.
		/// </summary>
		void OnHistoryTreeSelectedNodesCollectionChanged(object sender, NodeSelectionEventArgs e)
		{
			SelectedNodesCollectionChanged(sender, e);

			HistoryTreeNode selectedNode;
			if (e.CurrentSelectedNodes.Count > 0)
			{
				selectedNode = (HistoryTreeNode) e.CurrentSelectedNodes[0].Data;
			}
			else
			{
				selectedNode = null;
			}

			ViewModel.SetSelectedNode(selectedNode);
		}

		/// <summary>
		/// selectedNode가 선택되도록 nodes를 순회하면서 node.Data를 targetNode와 비교한다.
		/// <br/>
		/// 원하는 노드를 찾았으면 HistoryTree에 targetNode를 가진 node를 SelectedNode로 설정한다.
		/// <br/>
		/// 그리고 해당 DataTree 영역에 찾아갈 때 까지 재귀호출한다.
		/// </summary>
		/// <param name="nodes">순회할 노드 목록</param>
		/// <param name="targetNode">찾을 데이터 노드</param>
		/// <returns>target 검색 성공여부</returns>
		bool SetSelectedNode(XamDataTreeNodesCollection nodes, HistoryTreeNode targetNode)
		{
			// Depth-first search that matches the data object by reference, then selects and
			// activates the matching tree node.
			foreach (XamDataTreeNode node in nodes)
			{
				if (node.Data == targetNode)
				{
					HistoryTree.SelectionSettings.SelectedNodes.Add(node);
					node.IsActive = true;
					return true;
				}
				else
				{
					if (node.HasChildren)
					{
						SetSelectedNode(node.Nodes, targetNode);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 탐색 중 발견한 node.Data가 targetNode일 경우에 해당 node의 마지막 자식을 ActiveState로 전환한다.
		/// <br/>
		/// 해당 DataTree 영역에 찾아갈 때 까지 재귀호출한다.
		/// </summary>
		/// <param name="nodes">순회할 노드 목록</param>
		/// <param name="targetNode">찾을 데이터 노드</param>
		/// <returns>target 검색 성공여부</returns>
		bool SetActiveNode(XamDataTreeNodesCollection nodes, HistoryTreeNode targetNode)
		{
			foreach (XamDataTreeNode node in nodes)
			{
				// On a match, the last child is activated if there is one, otherwise the node
				// itself.
				if (node.Data == targetNode)
				{
					if (node.HasChildren)
					{
						node.Nodes[node.Nodes.Count - 1].IsActive = true;
					}
					else
					{
						node.IsActive = true;
					}
					return true;
				}
				else
				{
					if (node.HasChildren)
					{
						SetActiveNode(node.Nodes, targetNode);
					}
				}
			}
			return false;
		}
	}
}
