/*
 * Holds the editable list of WHERE conditions for the SQL wizard's detailed page. In Edit mode the
 * list starts from the shared model's conditions. The user can select, reorder and delete entries.
 * Update drops conditions whose table is no longer among the wizard's table options.
 * SQLWizardViewModel later copies these entries back into the model.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
    using Sollador.DataSpider.WebStudio.Models;
    using Sollador.DataSpider.WebStudio.Models.SQLWizard;
    using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

	public class WhereClauseSettingControlViewModel : StudioBaseViewModel
	{
        private SQLWizardViewModel sqlWizardViewModel;
        private ObservableCollection<ConditionInfoViewModel> conditionList;
        private ConditionInfoViewModel currentItem = null;

        public WhereClauseSettingControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
            : base(context)
        {
            this.sqlWizardViewModel = sqlWizardViewModel;

            conditionList = new ObservableCollection<ConditionInfoViewModel>();

            // Existing conditions are loaded only in Edit mode; otherwise the list starts empty.
            if (sqlWizardViewModel.SqlEditMode == EditMode.Edit)
            {
                foreach (ConditionInfo ci in sqlWizardViewModel.SqlWizardModel.ConditionList)
                {
                    conditionList.Add(new ConditionInfoViewModel(context, ci));
                }
            }
        }

        #region binding properties
        public ObservableCollection<ConditionInfoViewModel> ConditionList
		{
            get { return conditionList; }
			// Setting the list, and each change below, raises all four notifications, since the
			// move flags depend on both the list and the selection.
			set { conditionList = value; NotifyPropertyChanged(); }
		}

        public ConditionInfoViewModel CurrentItem
        {
            get { return currentItem; }
            set { currentItem = value; NotifyPropertyChanged(); }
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

        public EditorContext EditorContext
        {
            get { return sqlWizardViewModel.EditorContext; }
        }

        public bool IsMoveUpEnabled
        {
            get
            {
                if (currentItem == null) return false;
                // Enabled only when the selected item sits after index 0, so the first entry
                // cannot move up.
                return (conditionList.Count != 0) && (conditionList.IndexOf(currentItem) > 0);
            }
        }

        public bool IsMoveDownEnabled
        {
            get
            {
                if (currentItem == null) return false;
                // Enabled when the selected item's index is below the last position, so the last
                // entry cannot move down.
                return (conditionList.Count != 0) && (conditionList.IndexOf(currentItem) < conditionList.Count - 1);
            }
        }
        #endregion
        #region Methods
        public void Update()
        {
            UpdateConditionList();
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Swaps the selected item with its neighbour. With no selection IndexOf returns -1, and
        /// the bounds check stops the move in either direction.
        /// </summary>
        public void MoveCurrentItem(MoveMode index)
        {
            int formerIndex = conditionList.IndexOf(currentItem);
            int latterIndex = formerIndex;

            switch (index)
            {
                case MoveMode.Up:
                    latterIndex = formerIndex - 1;
                    break;
                case MoveMode.Down:
                    latterIndex = formerIndex + 1;
                    break;
            }
            if (formerIndex < 0 || latterIndex < 0 || latterIndex >= conditionList.Count) return;

            // Swaps the two entries by index assignment, which keeps the same item selected after
            // the move.
            ConditionInfoViewModel tmp = ConditionList[latterIndex];
            conditionList[latterIndex] = currentItem;
            conditionList[formerIndex] = tmp;

            NotifyPropertyChanged();
        }

        public void DeleteCurrentItem()
        {
            // A null or missing selection makes Remove do nothing, but notifications are still
            // raised.
            conditionList.Remove(currentItem);
            NotifyPropertyChanged();
        }

        private void UpdateConditionList()
        {
            // Options are the merged selected and joined tables. A condition stays only if its
            // target table is still among them, and each kept condition gets the new option list.
            List<TableInfo> optionList = SQLWizardViewModel.CreateTableOptionList();
            List<ConditionInfoViewModel> deletingItems = new List<ConditionInfoViewModel>();
            foreach (ConditionInfoViewModel ci in conditionList)
            {
                if (!optionList.Contains(ci.TargetTableInfo))
                {
                    deletingItems.Add(ci);
                }
                else
                {
                    ci.CurrentSelectedTables = optionList;
                }
            }
            // Removal happens after the loop because changing the ObservableCollection while
            // enumerating it would throw.
            foreach (ConditionInfoViewModel ci in deletingItems)
            {
                conditionList.Remove(ci);
            }
        }

        private void NotifyPropertyChanged()
        {
            NotifyPropertyChanged("CurrentItem");
            NotifyPropertyChanged("ConditionList");
            NotifyPropertyChanged("IsMoveUpEnabled");
            NotifyPropertyChanged("IsMoveDownEnabled");
        }
        #endregion
	}
}
