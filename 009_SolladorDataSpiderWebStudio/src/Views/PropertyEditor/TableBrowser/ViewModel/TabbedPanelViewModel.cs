/*
 * Serves as the view model behind the tabbed panel. It keeps the table list pane's view model that
 * the caller passes in, and creates the structure, contents and reference tab view models from the
 * same StudioContext. Those four are fixed for the object's lifetime. The selected tab starts as
 * the structure tab and can be replaced by any object.
 */
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
	/// <summary>
	/// テーブル構造タブとテーブル内容タブとテーブル関係タブを保持するタブビューのViewModelです。
	/// </summary>
	public class TabbedPanelViewModel : StudioBaseViewModel
	{
		private readonly TableListPaneViewModel tableListPaneViewModel;
		private readonly TableStructureTabViewModel tableStructureTabViewModel;
		private readonly TableContentsTabViewModel tableContentsTabViewModel;
		private readonly TableReferenceTabViewModel tableReferenceTabViewModel;
		private object selectedTabViewModel;

		/// <summary>
		/// <see cref="TabbedPanelViewModel" /> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">StudioContextのインスタンス</param>
		/// <param name="tableListPaneViewModel">テーブル一覧ペインのビューモデル。</param>
		public TabbedPanelViewModel(StudioContext context, TableListPaneViewModel tableListPaneViewModel)
			: base(context)
		{
			this.tableListPaneViewModel = tableListPaneViewModel;
			this.tableStructureTabViewModel = new TableStructureTabViewModel(context);
			this.tableContentsTabViewModel = new TableContentsTabViewModel(context);
			this.tableReferenceTabViewModel = new TableReferenceTabViewModel(context);
			// The structure tab view model is selected first, so SelectedTabViewModel is never
			// null right after construction.
			this.selectedTabViewModel = this.tableStructureTabViewModel;
		}

		/// <summary>
		/// テーブル一覧ペインのルート ビューモデルを取得します。
		/// </summary>		
		public TableListPaneViewModel TableListPaneViewModel
		{
			get
			{
				return this.tableListPaneViewModel;
			}
		}

		/// <summary>
		/// テーブル構造タブのルート ビューモデルを取得します。
		/// </summary>
		public TableStructureTabViewModel TableStructureTabViewModel
		{
			get
			{
				return this.tableStructureTabViewModel;
			}
		}

		/// <summary>
		/// テーブル内容タブのルート ビューモデルを取得します。
		/// </summary>
		public TableContentsTabViewModel TableContentsTabViewModel
		{
			get
			{
				return this.tableContentsTabViewModel;
			}
		}

		/// <summary>
		/// テーブル関係タブのルート ビューモデルを取得します。
		/// </summary>
		public TableReferenceTabViewModel TableReferenceTabViewModel
		{
			get
			{
				return this.tableReferenceTabViewModel;
			}
		}

		/// <summary>
		/// 選択されているタブのルート ビューモデルを取得または設定します。
		/// </summary>
		public object SelectedTabViewModel
		{
			get
			{
				return this.selectedTabViewModel;
			}
			set
			{
				// Because the value is typed as object, this is a reference comparison, and a
				// change notification is sent only when a different instance is assigned.
				if (this.selectedTabViewModel != value)
				{
					this.selectedTabViewModel = value;
					this.NotifyPropertyChanged("SelectedTabViewModel");
				}
			}
		}
	}
}
