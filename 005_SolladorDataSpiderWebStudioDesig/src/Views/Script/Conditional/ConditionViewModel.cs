/*
 * Hands each newly added sub-condition view model the script data it can refer to. Adding an item
 * to SubConditions triggers the change handler. The handler collects the script's variables and
 * the components' output constraints of the supported value types. It then calls Init on the new
 * item together with the current Relations. Relations is passed as it stands, so it has to be
 * assigned before sub-conditions are added. Remove, replace and reset notifications are ignored.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;

using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;

using Sollador.DataSpider.WebStudio.Designer;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional {
	public class ConditionViewModel {
		private readonly ScriptContent scriptContent;

		/// <summary>
		/// Passed by reference to each sub-condition's Init; replacing it later does not reach
		/// sub-conditions that were already initialised.
		/// </summary>
		private Dictionary<string, List<RelationExpr>> relations;
		private readonly ObservableCollection<SubConditionViewModel> subConditions = new ObservableCollection<SubConditionViewModel>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConditionViewModel(ScriptContent scriptContent) {
			this.scriptContent = scriptContent;
			// Subscribed here so that every Add to the collection, including ones made by other
			// classes, goes through the Init step below.
			this.subConditions.CollectionChanged += subConditions_CollectionChanged;
		}

		#region Property

		/// <summary>
		/// SubConditions
		/// </summary>
		public ObservableCollection<SubConditionViewModel> SubConditions {
			get { return subConditions; }
		}

		/// <summary>
		/// Relations
		/// </summary>
		public Dictionary<string, List<RelationExpr>> Relations {
			get { return relations; }
			set { relations = value; }
		}

		#endregion
		#region Method
		
		/// <summary>
		/// サブ条件リストを監視する
		/// </summary>
		private void subConditions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			// Only additions need setup; the other change actions leave the existing
			// sub-conditions untouched.
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) {

				// Variables may be String, Integer, Decimal or Boolean, while the output
				// constraints below exclude Decimal. The two lists differ on purpose.
				VariableModel[] variables =
					GetVariablesOf(IoType.String, IoType.Integer, IoType.Decimal, IoType.Boolean);

				Dictionary<ComponentModel, IOValueConstraint[]> outputConstraints =
					GetOutputValueConstraintsOf(IoType.String, IoType.Integer, IoType.Boolean);

				// Takes the first entry of NewItems, which matches a single Add call on the
				// ObservableCollection.
				var subCondition = (SubConditionViewModel)e.NewItems[0];
				subCondition.Init(relations, variables, outputConstraints);
			}	
		}
		
		/// <summary>
		/// 指定した型を持つ VariableModel を取得する
		/// </summary>
		public VariableModel[] GetVariablesOf(params IoType[] types) {

			// Keeps the params in a list so the filter can test membership. With no arguments the
			// list is empty and the result is an empty array.
			List<IoType> typeList = new List<IoType>(types);

			// Casts every child of Variables to VariableModel and keeps the ones whose ValueType
			// is in the list. For example, asking for Integer over variables typed String and
			// Integer returns only the Integer one.
			DataModel[] varialbeDataModels = ArrayUtil.Filter(scriptContent.Variables.Children, (item) => {
				VariableModel variableModel = (VariableModel)item;
				return typeList.Contains(variableModel.ValueType);
			});

			return ArrayUtil.Cast<DataModel, VariableModel>(varialbeDataModels);
		}

		/// <summary>
		///　指定した型を持つ IOValueConstraint の出力制約を取得する
		/// </summary>
		public Dictionary<ComponentModel, IOValueConstraint[]> GetOutputValueConstraintsOf(params IoType[] types) {

			List<IoType> typeList = new List<IoType>(types);
			var constraints = new Dictionary<ComponentModel, IOValueConstraint[]>();

			// Every component gets an entry, even when none of its output constraints match, so
			// callers can look up any component and may receive an empty array.
			foreach (var model in scriptContent.Components) {
				constraints[model] =
					ArrayUtil.Filter(model.OutputValueConstraints, (io) => typeList.Contains(io.IOType));
			}

			return constraints;
		}

		#endregion
	}
}
