/*
 * Holds one script's debug view: its id, display name and a list of VariableInfo entries that a
 * caller fills with AddVariable and later updates by variable name. Changes reach a bound view
 * through this class's PropertyChanged for the list and through each VariableInfo's own
 * PropertyChanged for values.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Debug
{
	/// <summary>
	/// Script情報インスタンス
	/// </summary>
	public class ScriptInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// 変数情報
		/// </summary>
		private readonly ObservableCollection<VariableInfo> variables = new ObservableCollection<VariableInfo>();
		/// <summary>
		/// Script固有名称
		/// </summary>
		private readonly string scriptId;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="scriptId">Script固有名称</param>
		/// <param name="scriptName">スクリプト名</param>
		public ScriptInfo(string scriptId, string scriptName)
		{
			this.scriptId = scriptId;
			this.ScriptName = scriptName;
		}

		/// <summary>
		/// スクリプト名を取得
		/// </summary>
		public string ScriptName { get; private set; }

		/// <summary>
		/// 変数情報一覧を取得
		/// </summary>
		public IEnumerable<VariableInfo> VariableInfos
		{
			// The live observable collection is returned, so a binding also sees its own
			// collection-change events.
			get { return this.variables; }
		}

		/// <summary>
		/// スクリプト固有名称を取得
		/// </summary>
		public string GetScriptId()
		{
			return this.scriptId;
		}
		public void AddVariable(VariableInfo var)
		{
			// Duplicates are not checked; two entries with the same Name can both be added.
			this.variables.Add(var);
			// Safe to raise without a null check because the event starts with an empty delegate.
			PropertyChanged(this, new PropertyChangedEventArgs("VariableInfos"));
		}
		public void SetVariableValue(string variableName, string value)
		{
			// Matches by Name, not Id; with duplicate names only the first added entry is updated,
			// and an unknown name changes nothing.
			VariableInfo varInfo = this.variables.FirstOrDefault(info => info.Name == variableName);
			if(varInfo == null)
			{
				return;
			}
			// Goes through the Value setter, which raises that VariableInfo's PropertyChanged for
			// "Value".
			varInfo.Value = value;
		}
		/// <summary>
		/// Starts with an empty handler so it is never null when raised.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate {};	
	}
}
