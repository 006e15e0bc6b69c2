/*
 * Holds the string identifiers that name designer components, the end and section markers of
 * bracket-style components, and the kinds of flow and link between components. They are
 * compile-time constants, so each use is replaced by its literal text. Several names are built by
 * appending a dotted suffix to a base name, so one base covers a family of variants. In the shown
 * code, ConditionModel reports BranchCondition as its name, the conditional loop configurator uses
 * ConditionalLoop and ConditionalLoopEnd, and the continue configurator uses Continue.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class ComponentNames {
        public const String Start = "ScriptOriginComponent";
        public const String Return = "ReturnComponent";
        public const String Break = "BreakComponent";
        public const String Continue = "ContinueComponent";
        public const String ThrowException = "ThrowExceptionComponent";
        public const String GarbageCollection = "GCComponent";
        public const String Logging = "LoggingComponent";
        public const String Sleep = "SleepComponent";
        public const String Launch = "LaunchComponent";
        public const String ScriptCall = "ScriptCallComponent";
        public const String DataProcessingCall = "DataProcessingCallComponent";
        /// <summary>
        /// The three mapper variants share the variable-processing base name; for example,
        /// DataMapping expands to "VariableProcessingComponent.dataMapper".
        /// </summary>
        public const String DataMapping = ComponentNames.ServerModelVariableProcessing + ".dataMapper";
        public const String VariableMapping = ComponentNames.ServerModelVariableProcessing + ".variableMapper";
        public const String MergeMapping = ComponentNames.ServerModelVariableProcessing + ".mergeMapper";
        public const String AggregateConverter = "AggregateConverterComponent";
        public const String JoinConverter = "JoinConverterComponent";
        public const String SortConverter = "SortConverterComponent";

        public const String TryCatchFinally = "TryCatchFinallyComponent";
        /// <summary>
        /// Each bracket-style component pairs its start name with an end name formed by adding
        /// ".end"; for example, TryCatchFinallyEnd is "TryCatchFinallyComponent.end". Try and Catch
        /// name the inner sections under the same prefix.
        /// </summary>
        public const String TryCatchFinallyEnd = TryCatchFinally + ".end";
        public const String Try = TryCatchFinally + ".try";
        public const String Catch = TryCatchFinally + ".catch";
        /// <summary>
        /// Both loop kinds use the conditional-loop base name and differ only by ".simple" or
        /// ".conditional", so ConditionalLoopEnd expands to
        /// "ConditionalLoopComponent.conditional.end".
        /// </summary>
        public const String SimpleLoop = ComponentNames.ServerModelConditionalLoop + ".simple";
        public const String SimpleLoopEnd = ComponentNames.ServerModelConditionalLoop + ".simple.end";
        public const String ConditionalLoop = ComponentNames.ServerModelConditionalLoop + ".conditional";
        public const String ConditionalLoopEnd = ComponentNames.ServerModelConditionalLoop + ".conditional.end";
        public const String ForeachLoop = "ForeachDataProcessingCallComponent";
        public const String ForeachLoopEnd = ComponentNames.ForeachLoop + ".end";
        public const String Branch = "BranchComponent";
        public const String BranchCondition = "BranchComopnent.condition";
        public const String BranchEnd = Branch + ".end";
        public const String Thread = "ConcurrentComponent";
        public const String ThreadEnd = Thread + ".end";
        /// <summary>
        /// Groups use the subprocedure base name with a ".simple" or ".transaction" suffix, and
        /// each end name adds ".end" to the full group name.
        /// </summary>
        public const String SimpleGroup = ComponentNames.ServerModelGroup + ".simple";
        public const String SimpleGroupEnd = SimpleGroup + ".end";
        public const String TransactionalGroup = ComponentNames.ServerModelGroup + ".transaction";
        public const String TransactionalGroupEnd = TransactionalGroup + ".end";

        /// <summary>
        /// Names of the kinds of connection that can join components, as opposed to names of the
        /// components themselves.
        /// </summary>
        public const String ProcessFlow = "ProcessFlow";
        public const String DataFlow = "DataFlow";
        public const String TryFlow = "TryFlow";
        public const String CatchFlow = "CatchFlow";
        public const String BranchFlow = "BranchFlow";
        public const String ElseFlow = "ElseFlow";
        public const String ConcurrentFlow = "ConcurrentFlow";
        public const String SubprocedureFlow = "SubprocedureFlow";
        public const String LoopFlow = "LoopFlow";
        public const String ConditionalLoopFlow = "ConditionalLoopFlow";
        public const String BracketLink = "BracketLink";

        /// <summary>
        /// These are the base names that the suffixed constants above are built from. A const may
        /// refer to one declared later in the same class, so the order of these declarations does
        /// not matter.
        /// </summary>
        public const String ServerModelConditionalLoop = "ConditionalLoopComponent";
        public const String ServerModelGroup = "SubprocedureComponent";
        public const String ServerModelVariableProcessing = "VariableProcessingComponent";

        public const String Memo = "CommentComponent";

    }
}
