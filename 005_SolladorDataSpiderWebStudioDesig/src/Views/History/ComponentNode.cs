/*
 * Shows one executed component as a node in the history tree, labelled with the component's name
 * field and shown with its icon. Once finished, its run time is shown, plus its share of the
 * parent script node's total when that node has also finished. ParentScriptNode must be set before
 * a finished node is renamed.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.History;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
	/// <summary>
	/// ComponentNode는 DSExplorer의 History 탭에 Button, FileReadder등의 component에 대한 정보를 노드 집합의 형태로 표시한다.
	/// <br/>
	/// 하위 자식 노드를 가지고있을 수 있으며 자신의 하위 노드 수행 시간을 제한 총수행 시간을 구할 수 있다.
	/// </summary>
	public class ComponentNode : HistoryTreeNode
	{
		private readonly ComponentModel component;
		private ScriptNode parentScriptNode;
		private string name;

		public ComponentNode(long startTime, HistoryTreeNode parentNode, ComponentModel component)
			:base(startTime, parentNode)
		{
			this.component = component;
		}

		public ComponentModel Component
		{
			get { return component; }
		}

		public ScriptNode ParentScriptNode
		{
			get { return parentScriptNode; }
			set { parentScriptNode = value; }
		}

		public override string BaseLabel
		{
			get
			{ 
				// The base constructor calls UpdateName before this.component is assigned, so the
				// label is built while Component is still null.
				if( Component == null ) {
					return "";
				}
				return Component.Fields[ComponentModel.KeyName].Value.ToString();
			}
		}

		public override string IconUri
		{
			get { return component.IconUri.OriginalString; }
		}

		public override string Percent
		{
			get
			{
				if (ParentScriptNode.Performance == 0)
				{
					return "0";
				}
				// For example, 333 of a parent total of 1000 gives 33.3.
				double p = this.Performance * 100d / ParentScriptNode.Performance;
				decimal d = decimal.Round(new decimal(p), 1);
				return d.ToString();
			}
		}

		public override string Name
		{
			get
			{ 
				return name; 
			}
			set
			{ 
				name = value;
				OnPropertyChanged("Name");
			}
		}

		public override int ExtentionalChildCount
		{
			get
			{
				int child = 0;
				foreach (var node in Children)
				{
					if (node is OmittedNode)
					{
						// Children.Count already counts the omitted node once, so it is swapped
						// for the count it stands for: three children, one omitting 5, gives
						// TotalChildCount 7.
						OmittedNode omittedNode = (OmittedNode)node;
						//omittedNode도 node count에 추가되므로 1을 배제해준다.
						child--;
						child += omittedNode.OmittedNodeCount;
					}
				}
				return child;
			}
		}

		public override void UpdateName()
		{
			if (Finished)
			{
				if (ParentScriptNode.Finished)
				{
					this.Name = string.Format("{0}({1}%) - {2}", GetPerformanceString(), this.Percent, this.BaseLabel);
				}
				else
				{
					this.Name = string.Format("{0} - {1}", GetPerformanceString(), this.BaseLabel);
				}
				// Children are renamed too, so their percentages appear once this node's totals
				// are final.
				foreach (var child in Children)
				{
					child.UpdateName();
				}
			}
			else
			{
				this.Name = string.Format(HistoryStrings.ComponentNodeProcessComponentExecutingMessage, this.BaseLabel);
			}
		}
	}
}
