using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/// <summary>
	/// Mapping lineが更新された場合の<see cref="EventHandler"/>に使用する
	/// イベントデータを格納したクラスです。
	/// </summary>
	public class DataFlowUpdatedEventArgs : EventArgs
	{
		private RelationModel oldValue;

		private RelationModel newValue;

		/// <summary>
		/// 新しいイベントを宣言するのクラスの初期化を行います。
		/// </summary>
		/// <param name="oldValue">変更前の<see cref="RelationModel"/>情報</param>
		/// <param name="newValue">変更後の<see cref="RelationModel"/>情報</param>
		public DataFlowUpdatedEventArgs(RelationModel oldValue, RelationModel newValue)
		{
			// Both values are stored as given, so a caller may pass null for either side, for
			// example when a line is only added or only removed.
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		/// <summary>
		/// 更新前の<see cref="RelationModel"/>情報です。
		/// </summary>
		public RelationModel OldValue
		{
			get
			{
				return this.oldValue;
			}
		}

		/// <summary>
		/// 更新後の<see cref="RelationModel"/>情報です。
		/// </summary>
		public RelationModel NewValue
		{
			get
			{
				return this.newValue;
			}
		}
	}
}
