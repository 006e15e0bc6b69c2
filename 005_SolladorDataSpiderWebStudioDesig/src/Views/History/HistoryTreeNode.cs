using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
	/// <summary>
	/// Base for every history tree entry. Derived classes build Name from timing and label, so
	/// EndTime and Finished both trigger UpdateName to refresh it.
	/// </summary>
	public abstract class HistoryTreeNode : INotifyPropertyChanged
	{
		private VariableSnapshot variableSnapshot;
		private readonly long startTime;
		private readonly HistoryTreeNode parentNode;
		private readonly ObservableCollection<IMenuItemViewModel> commandItems = new ObservableCollection<IMenuItemViewModel>();
		private readonly ObservableCollection<HistoryTreeNode> children = new ObservableCollection<HistoryTreeNode>();
		private readonly List<LogMessage> logList = new List<LogMessage>();
		private bool isExpanded;
		private long endTime;
		private bool finished;
		private bool hasError;
		/// <summary>
		/// Starts with an empty handler so PropertyChanged can be raised without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		public abstract string Name { get; set; }

		public HistoryTreeNode(long startTime, HistoryTreeNode parentNode)
		{
			this.startTime = startTime;
			this.parentNode = parentNode;

			// This calls the override before the derived constructor body runs, so fields assigned
			// there are still unset when the first label is built.
			UpdateName();
		}

		/// <summary>
		/// component 또는 script 마우스 우 클릭 시 히스토리 트리 리스트에 나타나는 아이템들
		/// </summary>
		public ObservableCollection<IMenuItemViewModel> CommandItems
		{
			get { return commandItems; }
		}

		/// <summary>
		/// 하위 노드
		/// </summary>
		public ObservableCollection<HistoryTreeNode> Children
		{
			get { return children; }
		}

		/// <summary>
		/// 노드 실행 시작 시간
		/// </summary>
		public long StartTime
		{
			get { return startTime; }
		}

		/// <summary>
		/// 부모 노드
		/// </summary>
		public HistoryTreeNode ParentNode
		{
			get { return parentNode; }
		}

		/// <summary>
		/// 노드 실행 종료 시간 또는 에러 발생 시간
		/// </summary>
		public long EndTime
		{
			get { return endTime; }
			// Setting EndTime also marks the node finished, so one assignment both stops the node
			// and refreshes its label.
			set
			{ 
				endTime = value;
				finished = true;
				UpdateName();
			}
		}

		/// <summary>
		/// 노드가 실행 종료 되었는지 여부 조회 혹은 설정
		/// </summary>
		public bool Finished
		{
			get { return finished; }
			set
			{
				finished = value;
				UpdateName();
			}
		}

		/// <summary>
		/// 노드 펼쳐짐 상태 조회 혹은 설정
		/// </summary>
		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{ 
				isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}

		/// <summary>
		/// 에러 여부 조회 혹은 설정
		/// </summary>
		public bool HasError
		{
			get { return hasError; }
			set
			{
				// An error travels up: true here sets every ancestor true as well. Clearing to
				// false leaves ancestors unchanged.
				hasError = value;
				OnPropertyChanged("HasError");

				//if node has a parent, history node make communication to parent node
				if (value && parentNode != null)
				{
					//error must notify directly, so not implements property changed
					parentNode.HasError = value;
				}
			}
		}

		/// <summary>
		/// 총 수행 시간 조회
		/// </summary>
		public long Performance
		{
			get { 
				if (Children.Count == 0)
				{
					// A start time of 0 means the node has no timing and counts as 0. A leaf with
					// a start time but no end time yet gives a negative value, which
					// GetPerformanceString shows as empty.
					if (startTime == 0)
					{
						return 0;
					}
					return endTime - startTime;
				}

				// A node with children ignores its own start and end and sums the children's time.
				// For example, children of 300 and 700 ms give 1000.
				long performance = 0;
				foreach (HistoryTreeNode child in Children)
				{
					performance += child.Performance;
				}
				return performance;
			}
		}

		/// <summary>
		/// 자식 전체 수 조회 : 기타 자식 수 취합
		/// </summary>
		public int TotalChildCount
		{
			// Derived classes add entries that stand for more than one child through
			// ExtentionalChildCount.
			get { return Children.Count + ExtentionalChildCount; }
		}

		/// <summary>
		/// 기타 자식 수 조회
		/// </summary>
		public virtual int ExtentionalChildCount
		{
			get { return 0; }
		}

		public abstract void UpdateName();

		public abstract string IconUri { get; }

		public abstract string BaseLabel { get; }

		public abstract string Percent {
			get;
		}

		public void Add(HistoryTreeNode child)
		{
			children.Add(child);
		}

		public void Remove(HistoryTreeNode child)
		{
			children.Remove(child);
		}

		#region LogMessage 접근

		public void AddLogMessage(LogMessage logMessage)
		{
			logList.Add(logMessage);
		}

		public LogMessage[] GetLogMessages()
		{
			return logList.ToArray();
		}

		#endregion

		#region ComponentSnapshot 접근

		/// <summary>
		/// 노드별 SnapshotTab 목록 설정 용
		/// </summary>
		public void SetVariableSnapshot(VariableSnapshot snapshot)
		{
			this.variableSnapshot = snapshot;
		}

		/// <summary>
		/// 각 노드의 스냅샷 목록을 조회한다.
		/// </summary>
		public VariableSnapshot GetVariableSnapshot()
		{
			return variableSnapshot;
		}

		#endregion

		/// <summary>
		/// Splits milliseconds into units and skips units that are zero. For example, 3,723,045 ms
		/// gives 1 hour 2 minutes 3 seconds 45 ms. A total of zero prints "0" with the millisecond
		/// suffix, and a negative total prints "".
		/// </summary>
		protected string GetPerformanceString()
		{
			StringBuilder sb = new StringBuilder();
			long l = Performance;
			if (l < 0)
			{
				return "";
			}
			long day = l / (1000 * 60 * 60 * 24);
			l -= (1000L * 60 * 60 * 24) * day;
			// After whole days are removed, the remainder is below one day, so the int casts
			// cannot overflow.
			int hour = (int)(l / (1000 * 60 * 60));
			l -= (1000 * 60 * 60) * hour;
			int minute = (int)(l / (1000 * 60));
			l -= (1000 * 60) * minute;
			int second = (int)(l / 1000);
			l -= 1000 * second;
			long millisecond = l;

			if (day > 0)
			{
				sb.Append(day).Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistoryDay);
			}
			if (hour > 0)
			{
				sb.Append(hour).Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistoryHour);
			}
			if (minute > 0)
			{
				sb.Append(minute).Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistoryMinute);
			}
			if (second > 0)
			{
				sb.Append(second).Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistorySecond);
			}
			if (millisecond != 0)
			{
				sb.Append(millisecond).Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistoryMilliSecond);
			}

			if (sb.Length <= 0)
			{
				sb.Append("0").Append(Resources.Designer.History.HistoryStrings.HistoryTreeNodeHistoryMilliSecond);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Notifies the change of value of the property.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
