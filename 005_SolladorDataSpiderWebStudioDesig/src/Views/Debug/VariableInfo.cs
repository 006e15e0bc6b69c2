using System.ComponentModel;
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Designer.Debug;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Debug
{
	/// <summary>
	/// 変数情報インスタンス
	/// </summary>
	public class VariableInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// null値の文字列
		/// </summary>
		public static readonly string NullValueString = "null";

		/// <summary>
		/// 変数固有名称
		/// </summary>
		private readonly string id;
		/// <summary>
		/// 変数名
		/// </summary>
		private readonly string name;
		/// <summary>
		/// 変数種別
		/// </summary>
		private readonly IoType type;
		/// <summary>
		/// 初期値
		/// </summary>
		private readonly string initialValue;
		/// <summary>
		/// 現在値
		/// </summary>
		private string value;

		/// <summary>
		/// 変数固有名称を取得
		/// </summary>
		public string Id
		{
			get { return this.id; }
		}
		/// <summary>
		/// 変数名称
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}
		/// <summary>
		/// 変数種別
		/// </summary>
		public IoType Type
		{
			get { return this.type; }
		}
		/// <summary>
		/// 変数値
		/// </summary>
		public string Value
		{
			get
			{
				// Checked first, so a Date variable holding the text "null" shows "null" instead
				// of being parsed and blanked.
				if (this.value == NullValueString)
				{
					return NullValueString;
				}
				else if (String.IsNullOrEmpty(this.value))
				{
					return "";
				}
				else if (this.type == IoType.Date)
				{
					string result;
					long time;
					try
					{
						// Unparsable or out-of-range text, such as "12x" or a number above
						// Int64.MaxValue, throws and is caught below, so the display becomes "".
						time = Int64.Parse(this.value);
						result = DateTimeUtil.ToDataSpiderDateTimeString(DateTimeUtil.FromJavaTime(time));
					}
					catch (Exception)
					{
						result = "";
					}
					return result;
				}
				else if (this.type == IoType.Xml)
				{
					// XML values always show this fixed resource string. The stored text is kept
					// but never displayed.
					return DebugStrings.DebugInfoXmlVariableValue;
				}
				else
				{
					return this.value;
				}
			}
			// Stores the raw text unformatted. Type formatting happens only in the getter.
			set
			{
				this.value = value;
				PropertyChanged(this, new PropertyChangedEventArgs("Value"));
			}
		}

		/// <summary>
		/// 変数初期値へリセットする
		/// </summary>
		public void ResetToInitialValue()
		{
			// Goes through the setter so listeners see the reset.
			this.Value = this.initialValue;
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">変数固有名称</param>
		/// <param name="name">変数名</param>
		/// <param name="type">変数種別</param>
		/// <param name="initialValue">初期値</param>
		public VariableInfo(string id, string name, IoType type, string initialValue)
		{
			this.id = id;
			this.name = name;
			// Order relative to type does not matter, because the setter ignores type. No handler
			// can be attached yet.
			this.Value = initialValue;
			this.initialValue = initialValue;
			this.type = type;
		}
		
		/// <summary>
		/// プロパティ変更イベント
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate {};
	}
}
