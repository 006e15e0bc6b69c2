/*
 * Holds the join relationship view models for the wizard's join page. When the wizard is editing
 * existing SQL, the list is filled from the wizard model's JoinRelationshipList. A static list
 * collects each distinct table that appears on either side of a join; GetCurrentJoinedTableList
 * exposes it and Dispose clears it. Update rebuilds that static list, then gives each relationship
 * the wizard's current table list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	/// <summary>
	/// 表間の接続情報ペイウィンドウのコンテンツプロバイダになります。
	/// </summary>
	public class JoinTablesInfoWizardDialogPageViewModel : StudioBaseViewModel
	{
		#region Member Fields

		private SQLWizardViewModel sqlWizardViewModel;
		private ObservableCollection<JoinRelationshipInfoViewModel> relationshipList;
		private JoinRelationshipInfoViewModel currentItem;
		/// <summary>
		/// Static, so it is shared by all instances: whichever constructor or Update ran last sets
		/// its contents, and any instance's Dispose sets it to null.
		/// </summary>
		private static List<TableInfo> joinedTableList;
		
		#endregion
		
		#region Constructors

		public JoinTablesInfoWizardDialogPageViewModel(StudioContext context,
													   SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.sqlWizardViewModel = sqlWizardViewModel;
			relationshipList = new ObservableCollection<JoinRelationshipInfoViewModel>();
			
			// In Add mode the list starts empty, so the joined table list built below is empty as
			// well.
			if (sqlWizardViewModel.SqlEditMode == EditMode.Edit)
			{
				foreach (JoinRelationshipInfo info in sqlWizardViewModel.SqlWizardModel.JoinRelationshipList)
				{
					relationshipList.Add(new JoinRelationshipInfoViewModel(context, info));
				}
			}
			
			CreateJoinedTableList();
		}
		
		#endregion

		#region Dispose

		public override void Dispose()
		{
			joinedTableList = null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// 現在選択されているテーブル接続情報のリストを取得するか設定します。
		/// </summary>
		public ObservableCollection<JoinRelationshipInfoViewModel> RelationshipList
		{
			get { return relationshipList; }
			set
			{
				relationshipList = value;
			}
		}

		/// <summary>
		/// 現在選択されているテーブル接続情報の内容を取得するか設定します。
		/// </summary>
		public JoinRelationshipInfoViewModel CurrentItem
		{
			get { return currentItem; }
			set
			{
				currentItem = value;
				NotifyPropertyChanged("CurrentItem");
			}
		}
		
		#endregion
		
		#region Methods

		/// <summary>
		/// 結合テーブルに指定されているテーブルリストを作成します。
		/// </summary>
		/// <returns>
		/// 結合テーブルに指定されているテーブル情報リストが返却されます。
		/// </returns>
		public static List<TableInfo> GetCurrentJoinedTableList()
		{
			return joinedTableList;
		}
		
		public void Update()
		{
			CreateJoinedTableList();
			UpdateJoinRelationshipList();
		}

		/// <summary>
		/// 現在選択されているテーブル接続情報を削除します。
		/// </summary>
		public void DeleteCurrentItem()
		{
			// Does nothing if currentItem is null or not in the list. The ObservableCollection
			// also raises its own change event.
			relationshipList.Remove(currentItem);
			NotifyPropertyChanged("RelationshipList");
		}
		
		/// <summary>
		/// 現在登録されている情報から、ウィンドウがリロードされた時の動作制御を行います。
		/// </summary>
		private void UpdateJoinRelationshipList()
		{
			// 現在選択されているテーブルリストを再度更新する
			List<TableInfo> currentSelectedTables = SQLWizardViewModel.CreateTableOptionList();
			
			foreach (JoinRelationshipInfoViewModel item in relationshipList)
			{
				item.CurrentSelectedTables = currentSelectedTables;
			}
		}
		
		/// <summary>
		/// ジョイン情報を含んだ情報をもとにテーブル情報リストを作成し、再度リストの保持を更新します。
		/// </summary>
		private void CreateJoinedTableList()
		{
			if (relationshipList == null)
				return;
			
			joinedTableList = new List<TableInfo>();
			
			TableInfo targetTableInfo, relationTableInfo;
			
			foreach (JoinRelationshipInfoViewModel infoViewModel in relationshipList)
			{
				targetTableInfo = infoViewModel.TargetTableInfo;
				relationTableInfo = infoViewModel.RelationTableInfo;
				
				// Contains uses TableInfo equality, so a table in several joins appears once, in
				// order of first appearance. For example, joins A–B and B–C give [A, B, C].
				if (!joinedTableList.Contains(targetTableInfo))
					joinedTableList.Add(targetTableInfo);
				
				if (!joinedTableList.Contains(relationTableInfo))
					joinedTableList.Add(relationTableInfo);
			}
		}
		
		#endregion
	}
}
