/*
 * Enumerates the kinds of relation between script elements, grouped by comment into normal,
 * procedure, bracket, memo and custom flows.
 */
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	public enum RelationType {
		// normal
		ProcessFlow,
		DataFlow,

		// procedure
		TryFlow,
		CatchFlow,
		BracketLink,
		BracketCloseFlow,
		LoopFlow,
		ConditionalLoopFlow,
		BranchFlow,

		// bracket
		ElseFlow,
		ConcurrentFlow,
		SubprocedureFlow,

		// memo
		MemoLink,

		// custom
		/// <summary>サーバマイグレーションで追加されたFlow</summary>
		MigrationFlow,
	}
}
