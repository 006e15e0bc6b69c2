/*
 * Registers one adapter factory per designer model type with AdapterManager. Later lookups then
 * turn a script, component, loop, converter or custom-logic model into the editor, view-model or
 * dialog factory it needs. A static flag makes every call after a successful first one return at
 * once.
 */
using Sollador.DataSpider.Framework.ExtensionObject;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	/// <summary>
	/// AdapterManagerにファクトリーを登録するクラス
	/// </summary>
	public class AdapterInitializer
	{
		/// <summary>
		/// Set only after every Register call has returned, so a call that throws partway leaves it
		/// false and the next call starts again from the first registration.
		/// </summary>
		private static bool initialized = false;
		
		/// <summary>
		/// この関数はアプリケーション開始時に一回でも呼び出してください。
		/// 多重に呼び出されても、問題はありません。
		/// </summary>
		public static void Initialize()
		{
			if (initialized)
			{
				return;
			}
			AdapterManager.Register(new ScriptAdapterFactory());
			AdapterManager.Register(new ComponentModelAdapterFactory());
			AdapterManager.Register(new BranchModelAdapterFactory());
			AdapterManager.Register(new CatchModelAdapterFactory());
			AdapterManager.Register(new ConditionModelAdapterFactory());
			AdapterManager.Register(new ConditionalLoopModelAdapterFactory());
			AdapterManager.Register(new DataProcessingCallModelAdapterFactory());
			AdapterManager.Register(new ForeachLoopModelAdapterFactory());
			AdapterManager.Register(new ScriptCallModelAdapterFactory());
			AdapterManager.Register(new SimpleLoopModelAdapterFactory());
			AdapterManager.Register(new VariableProcessingModelAdapter());
			AdapterManager.Register(new AggregateConverterModelAdapterFactory());
			AdapterManager.Register(new JoinConverterModelAdapterFactory());
			AdapterManager.Register(new SortConverterModelAdapterFactory());
			AdapterManager.Register(new CustomLogicDefinitionAdapterFactory());
			initialized = true;
		}
	}
}
