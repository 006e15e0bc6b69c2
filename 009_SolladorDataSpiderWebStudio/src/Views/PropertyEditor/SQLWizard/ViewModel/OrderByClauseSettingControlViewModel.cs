/*
 * Manages the ordered ORDER BY entries on the wizard's sort page, filling them from the wizard
 * model in Edit mode. Move and delete work on CurrentItem. Each change is followed by one batch of
 * notices for the current item, the list and the two move-enable flags. Update drops entries whose
 * table is no longer among the wizard's tables and gives the rest the new table list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class OrderByClauseSettingControlViewModel : StudioBaseViewModel
	{
		#region Member Fields
		
		private SQLWizardViewModel sqlWizardViewModel;
		private ObservableCollection<OrderByInfoViewModel> sortList;
		private OrderByInfoViewModel currentItem;
		
		#endregion
		
		#region Constructors
		
		public OrderByClauseSettingControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.sqlWizardViewModel = sqlWizardViewModel;
			sortList = new ObservableCollection<OrderByInfoViewModel>();
			
			if (sqlWizardViewModel.SqlEditMode == EditMode.Edit)
			{
				foreach (OrderByInfo info in sqlWizardViewModel.SqlWizardModel.OrderByList)
				{
					sortList.Add(new OrderByInfoViewModel(context, info));
				}
			}
		}
		
		#endregion
		
		#region Properties
		
		public ObservableCollection<OrderByInfoViewModel> SortList
		{
			get { return sortList; }
			set
			{
				sortList = value;
				NotifyPropertyChanged();
			}
		}
		
		public OrderByInfoViewModel CurrentItem
		{
			get { return currentItem; }
			set
			{
				currentItem = value;
				NotifyPropertyChanged();
			}
		}
		
		/// <summary>
		/// 選択されているテーブルの一覧を取得します。
		/// </summary>
		public List<TableInfo> SelectedTableList
		{
			// Reads a static list held by SelectedColumnControlViewModel rather than anything
			// stored on this instance.
			get { return SelectedColumnControlViewModel.GetCurrentSelectedTableList(); }
		}

		public EditMode SqlEditMode
		{
			get { return sqlWizardViewModel.SqlEditMode; }
		}

		public SQLWizardStatus SqlWizardStatus
		{
			get { return sqlWizardViewModel.SqlWizardStatus; }
			set { sqlWizardViewModel.SqlWizardStatus = value; }
		}
		
		public bool IsMoveUpEnabled
		{
			get
			{
				if (currentItem == null)
					return false;
				
				// Up is allowed only from index 1 onward.
				return sortList.Count != 0 && sortList.IndexOf(currentItem) > 0;
			}
		}
		
		public bool IsMoveDownEnabled
		{
			get
			{
				if (currentItem == null)
					return false;
				
				// Down is allowed while the item sits before the last index; in a list of three,
				// that means indices 0 and 1.
				return sortList.Count != 0 && sortList.IndexOf(currentItem) < sortList.Count - 1;
			}
		}
		
		#endregion
		#region Methods
		
		public void Update()
		{
			UpdateSortList();
			NotifyPropertyChanged();
		}
		
		public void MoveCurrentItem(MoveMode index)
		{
			// Trace: with the current item at index 2, Up gives target 1 and the entries at 1 and
			// 2 trade places. A move past either end is dropped by the bounds check.
			int currentIndex = sortList.IndexOf(currentItem);
			int targetIndex = currentIndex;
			
			switch (index)
			{
				case MoveMode.Up:
					targetIndex = currentIndex - 1;
					break;
				case MoveMode.Down:
					targetIndex = currentIndex + 1;
					break;
			}
			
			if (targetIndex < 0 || targetIndex >= sortList.Count)
				return;
			
			OrderByInfoViewModel target = SortList[targetIndex];
			
			// Swaps through the indexer, so the collection reports two replacements.
			sortList[targetIndex] = currentItem;
			sortList[currentIndex] = target;
			
			NotifyPropertyChanged();
		}
		
		public void DeleteCurrentItem()
		{
			sortList.Remove(currentItem);
			NotifyPropertyChanged();
		}
		
		private void UpdateSortList()
		{
			List<TableInfo> tableList = SQLWizardViewModel.CreateTableOptionList();
			List<OrderByInfoViewModel> removeList = new List<OrderByInfoViewModel>();
			
			// Entries to drop are collected first, because removing from an ObservableCollection
			// while enumerating it throws.
			foreach (OrderByInfoViewModel item in sortList)
			{
				if (!tableList.Contains(item.TargetTableInfo))
				{
					removeList.Add(item);
				}
				else
				{
					item.CurrentSelectedTables = tableList;
				}
			}
			
			foreach (OrderByInfoViewModel item in removeList)
			{
				sortList.Remove(item);
			}
		}
		
		/// <summary>
		/// This overload without arguments raises the four notices that every list change needs.
		/// </summary>
		private void NotifyPropertyChanged()
		{
			NotifyPropertyChanged("CurrentItem");
			NotifyPropertyChanged("SortList");
			NotifyPropertyChanged("IsMoveUpEnabled");
			NotifyPropertyChanged("IsMoveDownEnabled");
		}
		
		#endregion
	}
}
