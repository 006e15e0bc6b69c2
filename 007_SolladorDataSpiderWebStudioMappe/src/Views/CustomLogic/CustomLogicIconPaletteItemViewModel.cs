/*
 * Palette entry for custom logic, in two forms. The add entry has no definition, a fixed add icon
 * and only a double-click action. An entry for an existing CustomLogicDefinition is labelled with
 * its name and may get Edit and Delete context-menu commands. Both public constructors funnel into
 * the private one, which hands the custom logic class name to the base item. Changing the label
 * writes the new name into the definition. Models created by dropping an existing entry get the
 * definition's ID set before the caller's callback sees them.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;


namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
	public class CustomLogicIconPaletteItemViewModel : LogicIconPaletteItemViewModel
	{
		#region 変数

		private static readonly Uri AddCustomLogicImageUri = new Uri(@"/WebStudio.Mapper;component/Images/AddUserDefinedIcon.png", UriKind.RelativeOrAbsolute);
		private readonly CustomLogicDefinition definition;
		private readonly Action doubleClickAction;


		#endregion

		#region 初期化
		/// <summary>
		/// ユーザ定義処理追加用のインスタンスを初期化します。
		/// </summary>
		public CustomLogicIconPaletteItemViewModel(ServiceContainer services, string mappingType, Action doubleClickAction)
			: this(services, CustomLogicStrings.PaletteItemAddCustomLogic, mappingType, null, doubleClickAction, null, null)
		{
		}

		/// <summary>
		/// 既存のユーザ定義処理用のインスタンスを初期化します。
		/// </summary>
		/// <param name="editCommand">編集処理時に呼び出すコマンド</param>
		/// <param name="removeCommand">削除処理時に呼び出すコマンド</param>
		public CustomLogicIconPaletteItemViewModel(ServiceContainer services, CustomLogicDefinition definition, string mappingType, Action doubleClickAction, ICommand editCommand, ICommand removeCommand)
			: this(services, definition.Name, mappingType, definition, doubleClickAction, editCommand, removeCommand)
		{
		}
		/// <summary>
		/// A null definition marks the add entry, and ImageUri, ToolTip, Label and
		/// CreateLogicModelAsync all branch on it. The final true is pspSupported, so
		/// IsPspNotSupported ends up false.
		/// </summary>
		private CustomLogicIconPaletteItemViewModel(ServiceContainer services, string key, string mappingType, CustomLogicDefinition definition = null, Action doubleClickAction = null, ICommand editCommand = null, ICommand removeCommand = null)
			: base(services, key, CustomLogicConfigurator.CustomLogicClassName, mappingType, true)
		{
			this.definition = definition;
			this.doubleClickAction = doubleClickAction;
			if (editCommand != null)
			{
				//ユーザ定義処理を右クリックしてコンテキストメニューを表示して、「編集」用のメニューを登録
				AddCommandItem(CustomLogicStrings.PaletteItemMenuEdit, editCommand);
				// The separator is added only together with Edit, so it sits between Edit and
				// Delete; without an edit command, Delete appears alone.
				AddCommandItem(new MenuSeparatorViewModel());
			}

			if (removeCommand != null)
			{
				//ユーザ定義処理を右クリックしてコンテキストメニューを表示して、「削除」用のメニューを登録
				AddCommandItem(CustomLogicStrings.PaletteItemMenuDelete, removeCommand);
			}
		}

		#endregion

		#region プロパティ
		//ラベル
		public override string Label
		{
			get { return base.Label; }
			set
			{
				base.Label = value;
				if (definition != null)
				{
					// Reads Label back after the base setter, so the definition receives whatever
					// the base stored rather than the raw value.
					definition.Name = Label;
				}
			}
		}


		public override Action DoubleClickAction
		{
			get
			{
				// Returns a wrapper, so callers always get a non-null action even when none was
				// supplied.
				return () =>
				{
					if (doubleClickAction != null) doubleClickAction();
				};
			}
		}

		public override string ToolTip
		{
			get
			{
				if (definition != null && definition.Comment != "")
				{
					// For example, label Sum with comment adds totals shows "Sum(adds totals)",
					// while an empty comment leaves only the label.
					return Label + "(" + definition.Comment + ")";
				}
				return Label;
			}
		}
		public override Uri ImageUri {get{ return definition != null ? base.ImageUri : AddCustomLogicImageUri;}}
		#endregion

		#region パブリック メソッド

		public override void CreateLogicModelAsync(MappingDocumentModel mapping, Action<LogicModel> callback)
		{
			base.CreateLogicModelAsync(mapping, logicModel =>
			{
				if (definition != null)
				{
					//ドラッグアンドドロップの場合、IDを保持しているので、ここでセットする
					CustomLogicConfigurator.SetDefinitionId(logicModel, definition.ID);
				}
				// Reached only when the base actually creates a model; on a mapping type mismatch
				// the base never calls back.
				callback(logicModel);
			});
		}

		#endregion
	}
}
