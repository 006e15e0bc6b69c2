using System;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema {

	/// <summary>
	/// 매퍼 창에서 TreeViewItem의 선택 상태가 변경될 때 트리거되는 이벤트의 데이터를 제공합니다.
	/// </summary>
	public class MapperTreeItemSelectionEventArgs : EventArgs {
		
		/// <summary>
		/// Both values are fixed at construction and only exposed through read-only properties.
		/// </summary>
		private readonly MappingTreeNodeViewModel nodeViewModel;
		private readonly bool isSelected;

		public MapperTreeItemSelectionEventArgs(MappingTreeNodeViewModel nodeViewModel, bool isSelected) {

			this.nodeViewModel = nodeViewModel;
			this.isSelected = isSelected;
		}

		public MappingTreeNodeViewModel NodeViewModel {
			get { return this.nodeViewModel; }
		}

		/// <summary>
		/// Gives the new selection state of the node after the change.
		/// </summary>
		public bool IsSelected {
			get { return this.isSelected; }
		}
	}
}
