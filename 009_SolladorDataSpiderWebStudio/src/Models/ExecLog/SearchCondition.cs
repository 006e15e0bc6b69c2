/*
 * Describes a saved log search by name: optional time, result, executor, service and execution-id
 * filters, plus the matched and read execution ids. The five filter properties are settable.
 * Matched and read can be set only through the builder that Create returns, which fills one new
 * instance and returns it from ToCondition. Conditions sort by name.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// ログの検索条件を表します。
	/// </summary>
	public class SearchCondition : IComparable<SearchCondition> {
		private string name;
		private TimeCondition timeCondition;
		private ResultCondition resultCondition;
		private ExecutorCondition executorCondition;
		private ServiceNameCondition serviceNameCondition;
		private ExecIDCondition execIDCondition;
		/// <summary>
		/// Set only through the builder, and either may stay null, e.g. matched when the server
		/// sent no matched attribute.
		/// </summary>
		private string[] matched;
		private string[] read;
		
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="name">検索条件名</param>
		public SearchCondition(string name) {
			this.name = name;
		}
		
		/// <summary>
		/// インスタンスを作成します。
		/// </summary>
		/// <param name="name">検索条件名</param>
		/// <returns>作成したインスタンス</returns>
		public static SearchConditionBuilder Create(string name) {
			return new SearchConditionBuilder(name);
		}
		
		/// <summary>
		/// SearchConditionを構築します。
		/// </summary>
		public class SearchConditionBuilder {
			/// <summary>
			/// Builder setters write into this one instance, so later calls change a condition
			/// already returned.
			/// </summary>
			private readonly SearchCondition condition;
			public SearchConditionBuilder(string name) {
				condition = new SearchCondition(name);
			}
			public SearchConditionBuilder Matched(string[] matched) {
				condition.matched = matched;
				return this;
			}
			public SearchConditionBuilder Read(string[] read) {
				condition.read = read;
				return this;
			}
			public SearchCondition ToCondition() {
				return condition;
			}
		}
		
		public string Name {
			get { return name; }
			set { name = value; }
		}
		
		public TimeCondition TimeCondition {
			get { return timeCondition; }
			set { timeCondition = value; }
		}
		
		public ResultCondition ResultCondition {
			get { return resultCondition; }
			set { resultCondition = value; }
		}
		
		public ExecutorCondition ExecutorCondition {
			get { return executorCondition; }
			set { executorCondition = value; }
		}
		
		public ServiceNameCondition ServiceNameCondition {
			get { return serviceNameCondition; }
			set { serviceNameCondition = value; }
		}
		
		public ExecIDCondition ExecIDCondition {
			get { return execIDCondition; }
			set { execIDCondition = value; }
		}
		
		public string[] Matched { get { return matched; } }
		public string[] Read { get { return read; } }
		
		public int CompareTo(SearchCondition other) {
			// Uses culture-aware string comparison and throws when this condition's Name is null
			// or when other is null.
			return Name.CompareTo(other.Name);
		}

	}
}
