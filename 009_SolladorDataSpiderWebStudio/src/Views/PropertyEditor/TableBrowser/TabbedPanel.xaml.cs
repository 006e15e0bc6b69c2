/*
 * Shows the table structure, contents and reference tabs, and keeps the column selection reported
 * to listeners in step with the active tab. When the contents or reference tab gains focus, the
 * panel saves the structure tab's selected column name and reports an empty name. When the
 * structure tab gains focus again, it reports the saved name. Every tab switch also copies the
 * DataContext of the selected tab's content into SelectedTabData.
 */
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
	/// <summary>
	/// タブビューによってテーブル構造タブとテーブル内容タブとテーブル関係タブを表示するパネルです。
	/// </summary>
	public partial class TabbedPanel : UserControl
	{
		/// <summary>
		/// 選択されているタブのデータの依存関係プロパティ
		/// </summary>
        public static DependencyProperty SelectedTabDataProperty = DependencyProperty.Register("SelectedTabData", typeof(object), typeof(TabbedPanel), new PropertyMetadata(new PropertyChangedCallback(delegate { })));

		/// <summary>
		/// 選択されている列の名前が変更されたときに発生します。
		/// </summary>
		public event SelectedColumnNameChangedEventHandler SelectedColumnNameChanged = new SelectedColumnNameChangedEventHandler(delegate { });
		/// <summary>
		/// Always holds a non-null name, so it can be reported directly when the structure tab
		/// regains focus.
		/// </summary>
		private string previouslySelectedColumnName;

		/// <summary>
		/// 選択されている列の名前の変更を処理するメソッドを表します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">イベント データ</param>
		public delegate void SelectedColumnNameChangedEventHandler(object sender, TableBrowserControl.SelectedColumnNameChangedEventArgs e);

		/// <summary>
		/// <see cref="TabbedPanel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TabbedPanel()
		{
			this.InitializeComponent();
			this.previouslySelectedColumnName = "";
		}

		/// <summary>
		/// 選択されているタブのデータを取得または設定します。
		/// </summary>
		public object SelectedTabData
		{
            get
            {
                return this.GetValue(SelectedTabDataProperty);
            }
            set
            {
                this.SetValue(SelectedTabDataProperty, value);
            }
		}

		/// <summary>
		/// テーブル内容タブが選択された状態になったときの処理です。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void OnTableContentTabOrTableReferenceTabGotFocus(object sender, RoutedEventArgs e)
		{
			if(DataContext is TabbedPanelViewModel)
			{
				// The name is saved only when DataContext is a TabbedPanelViewModel; otherwise the
				// earlier saved name is kept.
				this.previouslySelectedColumnName = ((TabbedPanelViewModel) this.DataContext).TableStructureTabViewModel.SelectedColumnName;
				if (this.previouslySelectedColumnName == null)
				{
					this.previouslySelectedColumnName = "";
				}
			}
			// An empty name is reported whether or not the saved name was updated.
			this.SelectedColumnNameChanged(this, new TableBrowserControl.SelectedColumnNameChangedEventArgs(){ColumnName = ""});			
		}

		/// <summary>
		/// テーブル構造タブが選択された状態になったときの処理です。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void OnTableStructureTabItemGotFocus(object sender, RoutedEventArgs e)
		{
			if (previouslySelectedColumnName == null)
			{
				previouslySelectedColumnName = "";
			}
			this.SelectedColumnNameChanged(this, new TableBrowserControl.SelectedColumnNameChangedEventArgs(){ColumnName = previouslySelectedColumnName});
		}

		/// <summary>
		/// テーブル構造タブをフォーカスする。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.TableStructureTab.Focus();
		}
		
		/// <summary>
		/// タブ アイテムの変更を通知します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">ルーティングされたイベントのデータ</param>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Protects against SelectionChanged firing while the named TabControl field is still
			// null. Each tab's content must be a UserControl for the cast below to succeed.
			if(TabControl != null)
			{
				SelectedTabData = ((UserControl)TabControl.SelectedContent).DataContext;
			}
		}
	}
}
