/*
 * Holds the editing model of one script: its metadata fields, and three child containers for
 * components, variables and relations, with ID-keyed lookup tables kept in step with them.
 * Initialize registers the fields and subscribes to the containers' add, remove and move events.
 * Those handlers attach each child to this script, keep the lookup tables current, record undo
 * entries, track errors, and cascade removals, such as deleting every relation attached to a
 * removed component. The relation builders (AddProcessFlow, AddDataFlow, AddMemoLink) check the
 * endpoints, remove conflicting relations and then add to Relations, which triggers those
 * handlers. Data-flow additions and deletions pass through OnDesignerEvent, which forwards them to
 * each component, raises PspStateChanged and, outside loading, updates the IsInPspBlock flags.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Sollador.DataSpider.Framework.Assertion;
	using Sollador.DataSpider.Framework.DataObjects;
	using Sollador.DataSpider.Framework.Util;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
	using Sollador.DataSpider.WebStudio.Designer.Services;
	using Sollador.DataSpider.WebStudio.Models;
	using Sollador.DataSpider.WebStudio.Models.Config;
	using Sollador.DataSpider.WebStudio.Models.IO;

	/// <summary>
	/// スクリプトのすべての情報およびモデルを保持するモデルです。
	/// </summary>
	public class ScriptContent : ContainerModel {

		/// <summary>
		/// Descriptionにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyDescription = "description";

		/// <summary>
		/// 作成日時にあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyCreated = "created";

		/// <summary>
		/// 最終更新日にあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyLastUpdated = "lastUpdated";

		/// <summary>
		/// IsParallelStreamingにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyIsParallelStreaming = "KEY_OPTION_PARALLEL_STREAM_PROCESSING";

		/// <summary>
		/// IsLargeDataにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyIsSupportsLargeData = "DATA_PROCESSING_CONNECTION_OPTION_XMLFW_CONF";

		/// <summary>
		/// TransactionAttributeにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyTransactionAttribute = "txAttr";

		/// <summary>
		/// HasTestArgumentValuesにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyHasTestArgumentValues = "testArgumentValues";

		/// <summary>
		/// HasGridSizeにあたるフィールドのキー名です。
		/// </summary>
		public static readonly string KeyGridSize = "gridSize";

		/// <summary>
		/// TransactionAttributeの既定値です。
		/// </summary>
		public static readonly int TransactionAttributeDefaultValue = int.MaxValue;

		#region private readonly fields

		/// <summary>
		/// Required: the constructor asserts it is not null. It is passed to every new
		/// RelationModel and is used to resolve the relation configurator and script services.
		/// </summary>
		private readonly DesignerContext context;
		/// <summary>
		/// Not checked for null. IsLoading and the project's script list are read through it, so
		/// the loading checks and the variable add/remove broadcasts depend on it being set.
		/// </summary>
		private readonly ScriptModel scriptModel;

		/// <summary>
		/// The three containers are added as children in Initialize. Their add and remove events
		/// are the only path that fills componentTable and relationTable.
		/// </summary>
		private readonly ContainerModel<ComponentModel> components = new ContainerModel<ComponentModel>();
		private readonly ContainerModel<VariableModel> variables = new ContainerModel<VariableModel>();
		private readonly ContainerModel<RelationModel> relations = new ContainerModel<RelationModel>();
		/// <summary>
		/// An index by ID, filled in OnComponentModelAdded and emptied in OnComponentModelRemoved.
		/// Dictionary.Add throws on a duplicate key, so a second component with an existing ID
		/// fails before it is wired up.
		/// </summary>
		private readonly Dictionary<string, ComponentModel> componentTable = new Dictionary<string, ComponentModel>();
		/// <summary>
		/// An index by ID of relations, kept by OnRelationModelAdded and OnRelationModelRemoved.
		/// The relation builders use it to find and remove the relation an endpoint already holds.
		/// </summary>
		private readonly Dictionary<string, RelationModel> relationTable = new Dictionary<string, RelationModel>();
		/// <summary>
		/// Handed out as the live list. Nothing in this class adds to it or clears it; callers
		/// manage the selection.
		/// </summary>
		private readonly List<ComponentModel> selectedComponents = new List<ComponentModel>();
		/// <summary>
		/// Built in the constructor around this instance. It receives one FieldValueChangedHistory
		/// for each component field change made outside loading.
		/// </summary>
		private readonly UndoManager undoManager;

		#endregion

		private bool isLocationSynchronizationEnabled = true;
		private bool isLoadFailed;

		private bool hasError;

		/// <summary>
		/// Starts as an empty lambda, so the event can be raised without a null check. OnDispose
		/// resets it to the same no-op to release subscribers.
		/// </summary>
		private EventHandler<EventArgs<bool>> hasErrorChanged = (sender, e) => { };

		/// <summary>
		/// エラーの有無が変化した場合に発火します。
		/// </summary>
		public event EventHandler<EventArgs<bool>> HasErrorChanged {
			add {
				hasErrorChanged += value;
			}
			remove {
				hasErrorChanged -= value;
			}
		}

		/// <summary>
		/// 並列ストリーミング処理指定の状態が変化した場合に発火します。
		/// </summary>
		private EventHandler pspStateChanged = (sender, e) => { };

		/// <summary>
		/// 並列ストリーミング処理指定の状態が変化した場合に発火します。
		/// </summary>
		public event EventHandler PspStateChanged {
			add {
				pspStateChanged += value;
			}
			remove {
				pspStateChanged -= value;
			}
		}

		/// <summary>
		/// 指定されたコンテキストとスクリプトモデルを使用して
		/// <see cref="ScriptContent"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">設計ビューのコンテキスト情報。</param>
		/// <param name="scriptModel">スクリプトモデル。</param>
		public ScriptContent(DesignerContext context, ScriptModel scriptModel) {
			// Only the context is asserted; scriptModel may be null here, but IsLoading and the
			// variable handlers dereference it later.
			Assert.NotNull(context, "DesignerContext");
			this.context = context;
			this.scriptModel = scriptModel;
			this.undoManager = new UndoManager(this);
		}

		#region IDisposable member

		/// <summary>
		/// 対象のデータモデルを破棄します。
		/// </summary>
		public override void OnDispose() {
			// Container handlers are detached before any child is disposed, so container events
			// raised during teardown no longer reach the table, undo or error logic here.
			base.OnDispose();
			components.ChildModelAdded -= OnComponentModelAdded;
			components.ChildModelRemoved -= OnComponentModelRemoved;
			variables.ChildModelAdded -= OnVariableModelAdded;
			variables.ChildModelRemoved -= OnVariableModelRemoved;
			variables.ChildModelMoved -= OnVariableModelMoved;
			relations.ChildModelAdded -= OnRelationModelAdded;
			relations.ChildModelRemoved -= OnRelationModelRemoved;

			foreach (var child in components) {
				child.Dispose();
			}
			foreach (var child in variables) {
				child.Dispose();
			}
			foreach (var child in relations) {
				child.Dispose();
			}

			// Also disposes each entry still held in the lookup tables; these are the same objects
			// the add handlers registered from the containers.
			foreach (var key in componentTable.Keys) {
				componentTable[key].Dispose();
			}
			foreach (var key in relationTable.Keys) {
				relationTable[key].Dispose();
			}

			components.Dispose();
			variables.Dispose();
			relations.Dispose();

			// Replaces the delegate with a fresh no-op instead of null, so a HasError assignment
			// after disposal still works and old subscribers are not kept alive.
			hasErrorChanged = (sender, e) => { };

			GC.SuppressFinalize(this);
		}

		#endregion

		#region ScriptContent members

		/// <summary>
		/// Designerに関するコンテキスト情報を取得します。
		/// </summary>
		public DesignerContext DesignerContext {
			get { return context; }
		}

		/// <summary>
		/// ScriptOriginComponentModelを取得します。
		/// </summary>
		public ScriptOriginComponentModel ScriptOriginComponentModel {
			// Enumerable.First throws InvalidOperationException when no origin component is in
			// Components. AddDataFlow(string, …) and GetOuputSchemaByOutputName therefore need one
			// to exist when they fall back to it.
			get { return (ScriptOriginComponentModel)Components.Children.First((comp) => comp is ScriptOriginComponentModel); }
		}

		/// <summary>
		/// スクリプトの基本情報を保持するモデルを取得します。
		/// </summary>
		public ScriptModel ScriptModel {
			get { return scriptModel; }
		}

		/// <summary>
		/// Descriptionフィールドの値を取得/設定します。
		/// </summary>
		public string Comment {
			// Falls back to "" when the description field is missing, and the setter then does
			// nothing. Initialize adds this field, so after it has run the fallbacks are not
			// taken.
			get { return Fields.ContainsKey(KeyDescription) ? (string)Fields[KeyDescription].Value : ""; }
			set {
				if (Fields.ContainsKey(KeyDescription)) {
					Fields[KeyDescription].Value = value;
				}
			}
		}

		/// <summary>
		/// Createdの値を取得します。
		/// </summary>
		public DateTime Created {
			// The cast assumes the field is the DateTimeField that Initialize created, starting at
			// 0L. A missing field makes the indexer throw.
			get { return ((DateTimeField)Fields[KeyCreated]).TypedValue; }
		}

		/// <summary>
		/// LastUpdatedの値を取得/設定します。
		/// </summary>
		public DateTime LastUpdated {
			// Reads through the typed field but writes through the untyped Value, so the assigned
			// DateTime is stored by the field's own conversion.
			get { return ((DateTimeField)Fields[KeyLastUpdated]).TypedValue; }
			set { Fields[KeyLastUpdated].Value = value; }
		}

		/// <summary>
		/// Erorrsが存在しているかを判定する値を取得/設定します。
		/// </summary>
		public bool HasError {
			get { return hasError; }
			// Raises HasErrorChanged on every assignment, even when the value does not change.
			// UpdateErrorStatus assigns on each recomputation, so subscribers can receive repeated
			// identical values.
			set {
				hasError = value;
				hasErrorChanged(this, new EventArgs<bool>(value));
			}
		}

		/// <summary>
		/// スクリプトの読み込み中にエラーが発生しているかを判定するフラグを取得/設定します。
		/// </summary>
		public bool IsLoadFailed {
			// A plain flag. Nothing in this class sets or reads it.
			get { return isLoadFailed; }
			set { isLoadFailed = value; }
		}

		/// <summary>
		/// IsParallelStreamingの値を取得/設定します。
		/// </summary>
		public bool IsParallelStreaming {
			// When true, the IsInPspBlock updates in UpdateInPspStatusForDataFlowCreation and
			// UpdateInPspStatusForDataFlowDelete return at once and leave all flags as they are.
			get { return ((BooleanField)Fields[KeyIsParallelStreaming]).TypedValue; }
			set { Fields[KeyIsParallelStreaming].Value = value; }
		}

		/// <summary>
		/// IsLargeDataの値を取得/設定します。
		/// </summary>
		public bool IsSupportsLargeData {
			get { return ((BooleanField)Fields[KeyIsSupportsLargeData]).TypedValue; }
			set { Fields[KeyIsSupportsLargeData].Value = value; }
		}

		/// <summary>
		/// TransactionAttributeの値を取得/設定します。
		/// </summary>
		public int TransactionAttribute {
			// Initialized to TransactionAttributeDefaultValue (int.MaxValue) by Initialize. The
			// getter casts to IntField, so the field must keep that type.
			get { return ((IntField)Fields[KeyTransactionAttribute]).TypedValue; }
			set { Fields[KeyTransactionAttribute].Value = value; }
		}

		/// <summary>
		/// TestArgumentValuesが存在するかを判定する値を取得/設定します。
		/// </summary>
		public bool HasTestArgumentValues {
			get { return ((BooleanField)Fields[KeyHasTestArgumentValues]).TypedValue; }
			set { Fields[KeyHasTestArgumentValues].Value = value; }
		}

		/// <summary>
		/// グリッドのサイズを取得/設定します。
		/// </summary>
		public int GridSize {
			// Starts at 0 from Initialize. The value is only stored here and is not used by any
			// logic in this class.
			get { return ((IntField)Fields[KeyGridSize]).TypedValue; }
			set { Fields[KeyGridSize].Value = value; }
		}

		/// <summary>
		/// スクリプトを構成するComponentへの参照を取得するコンテナを取得します。
		/// </summary>
		public ContainerModel<ComponentModel> Components {
			get { return components; }
		}

		/// <summary>
		/// スクリプトを構成するVariableへの参照を取得するコンテナを取得します。
		/// </summary>
		public ContainerModel<VariableModel> Variables {
			get { return variables; }
		}

		/// <summary>
		/// スクリプトを構成するRelationへの参照を取得するコンテナを取得します。
		/// </summary>
		public ContainerModel<RelationModel> Relations {
			get { return relations; }
		}

		/// <summary>
		/// The edits of the script's components, for the editor's undo and redo.
		/// </summary>
		public UndoManager UndoManager {
			get { return undoManager; }
		}

		/// <summary>
		/// 選択状態にあるComponentの一覧を取得します。
		/// </summary>
		public List<ComponentModel> SelectedComponents {
			get { return selectedComponents; }
		}

		/// <summary>
		/// スクリプトの読み込み中にあるかを判定する値を取得します。
		/// </summary>
		public bool IsLoading {
			// Delegates to the script model. The undo recording, PSP recalculation and variable
			// broadcasts are skipped while it reports true.
			get { return scriptModel.IsLoading; }
		}

		/// <summary>
		/// 子要素の再読み込みの完了したかを判定する値を取得/設定します。
		/// </summary>
		public bool ContainerModelsLoaded { get; set; }

		/// <summary>
		/// 移動時に連動して移動するかを判定する値を取得/設定します。
		/// </summary>
		public bool IsLocationSynchronizationEnabled {
			// Defaults to true. This class only stores the flag; it does not consult it.
			get { return isLocationSynchronizationEnabled; }
			set { isLocationSynchronizationEnabled = value; }
		}

		/// <summary>
		/// オブジェクトのコピー中かどうかを判定する値を取得/設定します。
		/// </summary>
		public bool IsCopying { get; set; }

		#region Event Handler

		/// <summary>
		/// 対象のデータモデルを初期化した際に発火します。
		/// </summary>
		protected override void Initialize() {
			// Registers the eight metadata fields with their defaults before the containers, so
			// the typed property getters find their fields.
			base.Initialize();
			AddField(new StringField(KeyDescription, ""));
			AddField(new DateTimeField(KeyCreated, 0L));
			AddField(new DateTimeField(KeyLastUpdated, 0L));
			AddField(new BooleanField(KeyIsParallelStreaming, false));
			AddField(new BooleanField(KeyIsSupportsLargeData, false));
			AddField(new IntField(KeyTransactionAttribute, TransactionAttributeDefaultValue));
			AddField(new BooleanField(KeyHasTestArgumentValues, false));
			AddField(new IntField(KeyGridSize, 0));

			// The three containers become children of this container model, which is what
			// OnDispose and any tree-wide traversal in the base class see.
			Add(components);
			Add(variables);
			Add(relations);

			// Subscribes to variables already in the container at this point. Variables added
			// later get the same three handlers in OnVariableModelAdded.
			foreach (var variable in variables) {
				variable.FieldValueChanged += OnVariableFieldValueChanged;
				variable.InputParamChanged += OnVariableInputParamChanged;
				variable.OutputParamChanged += OnVariableOutputParamChanged;
			}

			// Wires the container events that keep the lookup tables, undo history, error state
			// and relation cascades consistent. OnDispose detaches exactly these handlers.
			components.ChildModelAdded += OnComponentModelAdded;
			components.ChildModelRemoved += OnComponentModelRemoved;
			variables.ChildModelAdded += OnVariableModelAdded;
			variables.ChildModelRemoved += OnVariableModelRemoved;
			variables.ChildModelMoved += OnVariableModelMoved;
			relations.ChildModelAdded += OnRelationModelAdded;
			relations.ChildModelRemoved += OnRelationModelRemoved;
		}

		/// <summary>
		/// <see cref="DesignerContextManager.Post"/>が呼ばれた際の処理です。
		/// </summary>
		/// <param name="e">イベント引数。</param>
		public void OnDesignerEvent(DataModel sender, DesignerEventArgs e) {
			// Every component sees each event first. Then the PSP state event is raised, and the
			// IsInPspBlock recalculation runs only when the script is not loading.
			foreach (ComponentModel component in Components) {
				component.OnDesignerEvent(sender, e);
			}

			// Only PspStateChangeEventArgs raise PspStateChanged. The DataFlowAdd and
			// DataFlowDelete events that precede it in the relation handlers only drive
			// CheckPspBlock.
			if (e is PspStateChangeEventArgs) {
				pspStateChanged(this, EventArgs.Empty);
			}

			if (!IsLoading) {
				CheckPspBlock(e);
			}
		}

		private void CheckPspBlock(DesignerEventArgs e) {
			if (e is DataFlowAddEventArgs) {
				// The smart compiler setting is read from the global designer configuration at the
				// moment of the event, so a later change to it does not affect flows added
				// earlier.
				DesignerConfigModel designerConfig = DesignerConfigManager.Instance.ConfigModel;
				UpdateInPspStatusForDataFlowCreation(((DataFlowAddEventArgs)e).DataFlow, designerConfig.IsSmartCompilerEnabled);
			} else if (e is DataFlowDeleteEventArgs) {
				UpdateInPspStatusForDataFlowDelete(((DataFlowDeleteEventArgs)e).DataFlow);
			}
		}

		/// <summary>
		/// Skipped when the whole script is parallel streaming. A new flow joins a block only when
		/// its source supports PSP output and reports exactly one outgoing data flow, smart
		/// compiler is on, and the target supports PSP input. If the source reports two or more
		/// outgoing data flows, the new flow and every one of those flows are set to false.
		/// </summary>
		private void UpdateInPspStatusForDataFlowCreation(RelationModel created, bool smartCompilerEnabled) {
			if (IsParallelStreaming) { return; }
			if (created.FromModel.IsOutputPspSupported) {
				if (created.FromModel.OutputDataFlows.Length == 1) {
					if (smartCompilerEnabled && created.ToModel.IsInputPspSupported) {
						created.IsInPspBlock = true;
					} else {
						created.IsInPspBlock = false;
					}
				} else {
					created.IsInPspBlock = false;
					foreach (RelationModel relation in created.FromModel.OutputDataFlows) {
						relation.IsInPspBlock = false;
					}
				}
			} else {
				created.IsInPspBlock = false;
			}
		}

		/// <summary>
		/// On deletion, each remaining endpoint leaves the block only when it has neither an
		/// in-block input flow nor an in-block output flow left. Example: a component that still
		/// has one in-block input keeps IsInPspBlock true.
		/// </summary>
		private void UpdateInPspStatusForDataFlowDelete(RelationModel deleted) {
			if (IsParallelStreaming) { return; }
			if (deleted.FromModel != null) {
				if (!deleted.FromModel.HasInPspInputDataFlow && !deleted.FromModel.HasInPspOutputDataFlow) {
					deleted.FromModel.IsInPspBlock = false;
				}
			}
			if (deleted.ToModel != null) {
				if (!deleted.ToModel.HasInPspInputDataFlow && !deleted.ToModel.HasInPspOutputDataFlow) {
					deleted.ToModel.IsInPspBlock = false;
				}
			}
		}

		/// <summary>
		/// スマートコンパイラーのオン・オフに従って、
		/// IsInPspBlockプロパティの値をアップデートします。
		/// </summary>
		/// <param name="enabled">スマートコンパイラーの状態。</param>
		public void UpdatePspDataFlow(bool enabled) {
			// Applies the smart-compiler state to each data flow whose endpoints allow it. Flows
			// from a source that does not support PSP output, or that has more than one outgoing
			// data flow, or into a target that does not support PSP input, keep their current
			// flag. A null endpoint does not cause a skip.
			foreach (RelationModel relation in Relations) {
				if (relation.RelationType == RelationType.DataFlow) {
					if (relation.FromModel != null && !relation.FromModel.IsOutputPspSupported) { continue; }
					if (relation.FromModel != null && relation.FromModel.OutputDataFlows.Length > 1) { continue; }
					if (relation.ToModel != null && !relation.ToModel.IsInputPspSupported) { continue; }
					relation.IsInPspBlock = enabled;
				}
			}
		}

		/// <summary>
		/// The component is attached and indexed before its handlers are subscribed and OnAdded is
		/// called. A duplicate ID therefore throws before any subscription is made.
		/// </summary>
		private void OnComponentModelAdded(object sender, ContainerModelEventArgs<ComponentModel> e) {
			var target = e.Target;
			target.Script = this;
			componentTable.Add(target.ID, e.Target);

			// The error state is recomputed only when the new component already has an error,
			// because adding an error-free component cannot change the result of the Any check.
			if (target.HasError) {
				UpdateErrorStatus();
			}
			target.HasErrorChanged += OnComponentHasErrorChanged;
			target.FieldValueChanged += OnComponentFieldValueChanged;
			target.OnAdded(this);
		}

		/// <summary>
		/// OnRemoving runs while the component is still indexed. Its relations are copied with
		/// ToArray before removal, because each Relations.Remove changes the collection and fires
		/// OnRelationModelRemoved for that relation.
		/// </summary>
		private void OnComponentModelRemoved(object sender, ContainerModelEventArgs<ComponentModel> e) {
			var component = e.Target;
			component.OnRemoving(this);
			componentTable.Remove(component.ID);
			component.HasErrorChanged -= OnComponentHasErrorChanged;
			component.FieldValueChanged -= OnComponentFieldValueChanged;

			var relations = Relations.Children.Where(relation => relation.FromID == component.ID || relation.ToID == component.ID).ToArray();
			foreach (var relation in relations) {
				Relations.Remove(relation);
			}

			// The error state is recomputed only when the removed component had an error; removing
			// an error-free component cannot change the result of the Any check.
			if (component.HasError) {
				UpdateErrorStatus();
			}

			component.OnRemoved(this);
		}

		/// <summary>
		/// Each field change of a component becomes one undo entry, except those made while the
		/// script loads.
		/// </summary>
		private void OnComponentFieldValueChanged(IField field, FieldValueChangedEventArgs args) {
			// Each component field change becomes one undo entry. Changes made while the script
			// loads are not recorded, so loading a script does not fill the history.
			if (!IsLoading) {
				undoManager.Put(new FieldValueChangedHistory(field, args));
			}
		}

		/// <summary>
		/// The relation is attached and indexed before its endpoints are told, so components
		/// notified through OnOutputRelationAdded and OnInputRelationAdded can already find it by
		/// ID.
		/// </summary>
		private void OnRelationModelAdded(object sender, ContainerModelEventArgs<RelationModel> e) {
			var relation = e.Target;
			relation.Script = this;
			relationTable.Add(relation.ID, relation);

			var configService = context.GetService<IRelationConfiguratorService>();
			var config = configService.GetRelationConfig(relation.RelationType);
			if (relation.FromModel != null) {
				relation.FromModel.OnOutputRelationAdded(this, relation);
			}
			if (relation.ToModel != null) {
				relation.ToModel.OnInputRelationAdded(this, relation);
			}

			// For data flows, the add event first updates the IsInPspBlock flags. The second event
			// then raises PspStateChanged, so subscribers see flags that are already updated.
			if (relation.RelationType == RelationType.DataFlow) {
				this.OnDesignerEvent(this, new DataFlowAddEventArgs(this, relation));
				this.OnDesignerEvent(this, new PspStateChangeEventArgs());
			}
		}

		private void OnRelationModelRemoved(object sender, ContainerModelEventArgs<RelationModel> e) {
			var relation = e.Target;
			// The relation is unindexed first. If RemoveToIcon is set, removing the target
			// component cascades through OnComponentModelRemoved, which also removes any other
			// relations that touch that component.
			relationTable.Remove(relation.ID);
			if (relation.ToModel != null) {
				if (relation.RemoveToIcon) {
					this.Components.Remove(relation.ToModel);
				}
			}
			// Non-data-flow relations have their ToID emptied before the endpoint callbacks run;
			// data flows keep their target ID.
			if (relation.RelationType != RelationType.DataFlow) {
				relation.ToID = "";
			}
			if (relation.FromModel != null) {
				relation.FromModel.OnOutputRelationRemoved(this, relation);
			}
			if (relation.ToModel != null) {
				relation.ToModel.OnInputRelationRemoved(this, relation);
			}

			// This mirrors the add path: the delete event clears endpoint block flags where no
			// in-block flow remains, and the second event raises PspStateChanged.
			if (relation.RelationType == RelationType.DataFlow) {
				this.OnDesignerEvent(this, new DataFlowDeleteEventArgs(this, relation));
				this.OnDesignerEvent(this, new PspStateChangeEventArgs());
			}
		}

		private void OnVariableModelAdded(object sender, ContainerModelEventArgs<VariableModel> e) {
			var target = e.Target;
			target.Script = this;
			target.FieldValueChanged += OnVariableFieldValueChanged;
			target.InputParamChanged += OnVariableInputParamChanged;
			target.OutputParamChanged += OnVariableOutputParamChanged;
			// The handlers are subscribed even during loading; only the project-wide broadcast and
			// the renumbering are skipped while loading.
			if (this.IsLoading) { return; }
			// Every script in the project, this one included, receives VariableAddEventArgs. The
			// Index values are then rewritten to match the container order.
			foreach (ScriptModel scriptModel in this.ScriptModel.Project.Scripts) {
				scriptModel.ScriptContent.OnDesignerEvent((DataModel)sender, new VariableAddEventArgs(this, e.Target));
			}

			this.ResetVariableModelIndex();
		}

		private void OnVariableModelRemoved(object sender, ContainerModelEventArgs<VariableModel> e) {
			var variable = e.Target;
			variable.FieldValueChanged -= OnVariableFieldValueChanged;
			variable.InputParamChanged -= OnVariableInputParamChanged;
			variable.OutputParamChanged -= OnVariableOutputParamChanged;
			// The handlers are detached even during loading. The relation cleanup, the broadcast
			// and the renumbering are skipped while loading.
			if (this.IsLoading) { return; }

			// コンポーネントと設定されているRelationを削除
			if (variable.InputParam) {
				// An input-parameter variable is the source of data flows from the origin
				// component whose FromName equals the variable name. The matches are copied with
				// ToArray before removal.
				var relations = this.Relations.Children.Where(relation => relation.FromModel is ScriptOriginComponentModel
					&& relation.RelationType == RelationType.DataFlow && relation.FromName == variable.Name).ToArray();
				foreach (var relation in relations) {
					this.Relations.Remove(relation);
				}

			}
			if (variable.OutputParam) {
				// An output-parameter variable is the target of data flows into return components
				// whose ToName equals the variable name.
				var relations = this.Relations.Children.Where(relation => relation.ToModel is ReturnComponentModel
					&& relation.RelationType == RelationType.DataFlow && relation.ToName == variable.Name).ToArray();
				foreach (var relation in relations) {
					this.Relations.Remove(relation);
				}
			}

			// 各スクリプトにデザイナーイベントを発火
			foreach (ScriptModel scriptModel in this.ScriptModel.Project.Scripts) {
				// Every script in the project, this one included, receives
				// VariableDeleteEventArgs. The Index values of the remaining variables are then
				// closed up.
				scriptModel.ScriptContent.OnDesignerEvent((DataModel)sender, new VariableDeleteEventArgs(this, e.Target));
			}
			this.ResetVariableModelIndex();
		}

		private void OnVariableInputParamChanged(object sender, ValueChangedEventArgs<bool> valueChangedEventArgs) {
			var variable = (VariableModel)sender;
			// Acts only when the flag has become false. The variable's data flows out of the
			// origin component are then removed. Turning the flag on adds nothing.
			if (variable.InputParam) { return; }
			var relations = this.Relations.Children.Where(relation => relation.RelationType == RelationType.DataFlow
				&& relation.FromModel is ScriptOriginComponentModel && relation.FromName == variable.Name);
			foreach (var relation in relations) {
				this.Relations.Remove(relation);
			}
		}

		private void OnVariableOutputParamChanged(object sender, ValueChangedEventArgs<bool> valueChangedEventArgs) {
			var variable = (VariableModel)sender;
			// Acts only when the flag has become false. Data flows into return components with
			// this variable's name are then removed.
			if (variable.OutputParam) { return; }
			var relations = this.Relations.Children.Where(relation => relation.RelationType == RelationType.DataFlow
				&& relation.ToModel is ReturnComponentModel && relation.ToName == variable.Name);
			foreach (var relation in relations) {
				this.Relations.Remove(relation);
			}
		}

		private void OnVariableModelMoved(object sender, ContainerModelEventArgs<VariableModel> e) {
			this.ResetVariableModelIndex();
		}

		/// <summary>
		/// Only a change to the "name" field matters. Origin-sourced FromName and return-targeted
		/// ToName values equal to the old name are rewritten. Example: renaming var1 to total
		/// changes FromName "var1" to "total" on those data flows.
		/// </summary>
		private void OnVariableFieldValueChanged(IField field, FieldValueChangedEventArgs args) {
			if (field.Name == "name") {
				var relations = this.Relations.Children.Where(relation => relation.FromModel is ScriptOriginComponentModel
					&& relation.RelationType == RelationType.DataFlow && relation.FromName == (string)args.OldValue);
				foreach (var relation in relations) {
					relation.FromName = (string)args.NewValue;
				}
				relations = this.Relations.Children.Where(relation => relation.ToModel is ReturnComponentModel
					&& relation.RelationType == RelationType.DataFlow && relation.ToName == (string)args.OldValue);
				foreach (var relation in relations) {
					relation.ToName = (string)args.NewValue;
				}
			}
		}

		private void OnComponentHasErrorChanged(object sender, EventArgs e) {
			UpdateErrorStatus();
		}

		#endregion

		private void UpdateErrorStatus() {
			// Scans every component again instead of counting. An empty Components container
			// yields false.
			HasError = components.Children.Any(comp => comp.HasError);
		}

		private void ResetVariableModelIndex() {
			// Keeps each variable's Index equal to its position, and writes only those that
			// differ. Example: moving the third variable to the front shifts the three affected
			// indices to 0, 1 and 2.
			for (int i = 0, n = this.variables.ChildCount; i < n; i++) {
				if (this.variables[i].Index != i) {
					this.variables[i].Index = i;
				}
			}
		}

		/// <summary>
		/// 指定されたGUIDからそれに対応するComponentへの参照を取得します。
		/// </summary>
		/// <param name="id">参照先のオブジェクトに付与されているGUID。</param>
		/// <returns>Componentへの参照。指定したGUIDを持つオブジェクトが見つからない場合はnull。</returns>
		public ComponentModel LookupComponent(string id) {
			// A null id makes ContainsKey throw ArgumentNullException. An unknown id returns null.
			return componentTable.ContainsKey(id) ? componentTable[id] : null;
		}

		/// <summary>
		/// 指定された名前からそれに対応するComponentへの参照を取得します。
		/// </summary>
		/// <param name="name">参照先のオブジェクトに付与されている名前。</param>
		/// <returns>Componentへの参照。指定した名前を持つオブジェクトが見つからない場合はnull。</returns>
		public ComponentModel LookupComponentByName(string name) {
			// A linear scan over the indexed components that compares the "name" field's value.
			// Components without that field are skipped, and with duplicate names the first in the
			// dictionary's enumeration order wins.
			foreach (var comp in componentTable.Values) {
				if (!comp.Fields.ContainsKey("name")) {
					continue;
				}
				if (comp.Fields["name"].Value.Equals(name)) {
					return comp;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定されたコピー元の識別子を持つComponentを取得します。
		/// </summary>
		/// <param name="copySourceId">コピー元の識別子。</param>
		/// <returns>Componentへの参照。指定した識別子を持つオブジェクトが見つからない場合はnull。</returns>
		public ComponentModel LookupComponentByCopySourceId(string copySourceId) {
			// A null id returns null at once, so components with a null CopySourceId are never
			// matched. Otherwise the first match in container order is returned.
			if (copySourceId == null) {
				return null;
			}
			foreach (var comp in Components) {
				if (comp.CopySourceId == copySourceId) {
					return comp;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定された座標に配置されているComponentへの参照を取得します。
		/// </summary>
		/// <param name="x">座標のX値。</param>
		/// <param name="y">座標のY値。</param>
		/// <returns>Componentへの参照。指定した座標に配置されているオブジェクトが見つからない場合はnull。</returns>
		public ComponentModel LookupComponentByLocation(double x, double y) {
			// Uses exact double equality, so a component at 10.0001 does not match 10.
			return Components.Children.FirstOrDefault(comp => comp.X == x && comp.Y == y);
		}

		/// <summary>
		/// 指定された座標に何か配置されているかを判定します。
		/// </summary>
		/// <param name="x">座標のX値。</param>
		/// <param name="y">座標のY値。</param>
		/// <returns>指定した座標に配置されているオブジェクトが見つかった場合はＴｒｕｅ。それ以外はＦａｌｓｅ。</returns>
		public bool IsDefinedLocation(double x, double y) {
			return LookupComponentByLocation(x, y) != null;
		}

		/// <summary>
		/// 指定されたGUIDからそれに対応するRelationへの参照を取得します。
		/// </summary>
		/// <param name="id">参照先のオブジェクトに付与されているGUID。</param>
		/// <returns>Relationへの参照。指定したGUIDを持つオブジェクトが見つからない場合はnull。</returns>
		public RelationModel LookupRelation(string id) {
			return relationTable.ContainsKey(id) ? relationTable[id] : null;
		}

		/// <summary>
		/// Variableの名前の配列を取得します。
		/// </summary>
		public string[] GetVariableNames() {
			var list = new List<string>();
			foreach (VariableModel v in this.Variables) {
				list.Add(v.Name);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Componentの名前の配列を取得します。
		/// </summary>
		public string[] GetComponentNames() {
			var list = new List<string>();
			foreach (ComponentModel comp in this.Components) {
				list.Add(comp.Name);
			}
			return list.ToArray();
		}

		/// <summary>
		/// 入力値を持つComponentの配列を取得します。
		/// </summary>
		public ComponentModel[] GetComponentsWithInput() {
			var list = new List<ComponentModel>();
			// The Get…With… methods read componentTable, so they see only components registered
			// through OnComponentModelAdded. The result order follows dictionary enumeration.
			foreach (var comp in componentTable.Values) {
				if (comp.HasInput) {
					list.Add(comp);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// XML入力値を持つComponentの配列を取得します。
		/// </summary>
		public ComponentModel[] GetComponentsWithXmlInput() {
			var list = new List<ComponentModel>();
			foreach (var comp in componentTable.Values) {
				if (comp.HasXmlInput) {
					list.Add(comp);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// 出力値を持つComponentの配列を取得します。
		/// </summary>
		public ComponentModel[] GetComponentsWithOutput() {
			var list = new List<ComponentModel>();
			foreach (var comp in componentTable.Values) {
				if (comp.HasOutput) {
					list.Add(comp);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// XML出力値を持つComponentの配列を取得します。
		/// </summary>
		public ComponentModel[] GetComponentsWithXmlOutput() {
			var list = new List<ComponentModel>();
			foreach (var comp in componentTable.Values) {
				if (comp.HasXmlOutput) {
					list.Add(comp);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// XML出力値を持つComponentとVariableの配列を取得します。
		/// </summary>
		/// <param name="excludeName">除外する名前。</param>
		public string[] GetAllXmlOutputNames(string excludeName = null) {
			var list = new List<string>();
			// Component names come first, then variable names. Duplicates between the two lists
			// are kept.
			list.AddRange(this.GetXmlOutputComponentNames(excludeName));
			list.AddRange(this.GetXmlOutputVariableNames(excludeName));
			return list.ToArray();
		}

		/// <summary>
		/// XML出力値を持つComponentの配列を取得します。
		/// </summary>
		/// <param name="excludeName">除外する名前。</param>
		public string[] GetXmlOutputComponentNames(string excludeName = null) {
			var list = new List<string>();
			foreach (var comp in this.GetComponentsWithXmlOutput()) {
				// Components with a null or empty name are skipped, as is excludeName; a null
				// excludeName excludes nothing here.
				if (string.IsNullOrEmpty(comp.Name)
					|| comp.Name == excludeName) {
					continue;
				}
				list.Add(comp.Name);
			}
			return list.ToArray();
		}

		/// <summary>
		/// XML出力値を持つVariableの配列を取得します。
		/// </summary>
		/// <param name="excludeName">除外する名前。</param>
		public string[] GetXmlOutputVariableNames(string excludeName = null) {
			var list = new List<string>();
			foreach (var v in this.Variables) {
				if (v.Name == excludeName) {
					continue;
				}
				// A variable counts as an XML source when it is a script input parameter of type
				// Xml, since inside the script its value comes out of the origin component.
				if (v.InputParam && v.ValueType == IoType.Xml) {
					list.Add(v.Name);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// 新しいComponent用の名前を生成します。
		/// </summary>
		/// <param name="name">生成される名称の元となる名前。</param>
		/// <returns>Componentに利用できる新しい名前。</returns>
		public string NewComponentName(string name) {
			// An empty or null base returns string.Empty. Otherwise NamingManager derives an
			// unused name from the current component names.
			if (string.IsNullOrEmpty(name)) {
				return string.Empty;
			}
			return new NamingManager(this.GetComponentNames()).NewName(name);
		}

		/// <summary>
		/// 指定したVariableのタイプ情報を取得します。
		/// </summary>
		/// <param name="name">Variable名。</param>
		public IoType GetVariableType(string name) {
			var v = this.VariableByName(name);
			if (v != null) {
				return v.ValueType;
			}

			foreach (var comp in this.Components) {
				foreach (var c in comp.OutputValueConstraints) {
					// After variable names, qualified outputs of the form componentName:key are
					// matched. Example: component "Read" with output key "result" matches
					// "Read:result". Anything else throws ArgumentException.
					if ((comp.Name + ":" + c.Key) == name) {
						return c.IOType;
					}
				}
			}
			throw new ArgumentException("Variable not found. variableName=" + name);
		}

		/// <summary>
		/// 指定した出力元のスキーマ情報を取得します。
		/// </summary>
		/// <param name="outputName">出力名。</param>
		/// <returns>出力元のスキーマ。</returns>
		public string GetOuputSchemaByOutputName(string outputName) {
			// Componentの場合
			var component = this.LookupComponentByName(outputName);
			// A component name takes priority. Otherwise the name is treated as an output key of
			// the origin component, and null is returned when neither matches.
			if (component != null) {
				return component.DefaultOutputSchema;
			}
			// Variableの場合
			var variableConstraint = this.ScriptOriginComponentModel.GetOutputValueConstraintByKey(outputName);
			if (variableConstraint != null) {
				return variableConstraint.Schema;
			}
			return null;
		}

		/// <summary>
		/// 指定した名前をもとに<see cref="VariableModel"/>を返します。
		/// </summary>
		/// <param name="name">名前</param>
		/// <returns>対象の<see cref="VariableModel"/>。</returns>
		public VariableModel VariableByName(string name) {
			return this.Variables.Children.FirstOrDefault(@var => @var.Name == name);
		}

		/// <summary>
		/// Variableに新しい名前を生成します。
		/// </summary>
		public string NewVariableName() {
			// Derives a new name from the base "var" that does not clash with the existing
			// variable names.
			return new NamingManager(GetVariableNames()).NewName("var");
		}

		#region 変数操作

		/// <summary>
		/// 指定した変数を移動させます。
		/// </summary>
		/// <param name="variableModel">移動させる変数。</param>
		/// <param name="toIndex">移動させる位置。最後尾に追加する場合は-1。</param>
		public void MoveVariable(VariableModel variableModel, int toIndex = -1) {
			var fromScript = variableModel.Script;
			var toScript = this;
			// When the variable comes from another script, it is taken out of that script and
			// renamed against this script's names, and each side notifies the script service only
			// when its ContainerModelsLoaded is false.
			if (fromScript != toScript) {
				bool isModified = variableModel.IsModified;
				fromScript.Variables.Remove(variableModel);
				if (!fromScript.ContainerModelsLoaded) {
					this.DesignerContext.GetService<IScriptService>().RemoveVariableAsync(fromScript.ScriptModel, variableModel, null);
				}
				// 新規変数生成
				var name = new NamingManager(GetVariableNames()).NewName(variableModel.Name);
				if (variableModel.Name != name) {
					variableModel.Name = name;
				}
				variableModel.Script = this;
				// The rename and the Script assignment above may change IsModified, so a variable
				// that was unmodified before the move is reset to unmodified.
				if (!isModified) {
					variableModel.IsModified = false;
				}
				if (toIndex < 0) {
					this.Variables.Add(variableModel);
				} else {
					this.Variables.Insert(toIndex, variableModel);
				}
				if (!this.ContainerModelsLoaded) {
					this.DesignerContext.GetService<IScriptService>().CreateVariableAsync(toScript.ScriptModel, variableModel, null);
				}
			} else {
				// Within the same script, -1 becomes ChildCount, which moves the variable to the
				// end through MoveTo.
				if (toIndex < 0) {
					toIndex = this.Variables.ChildCount;
				}
				this.Variables.MoveTo(toIndex, variableModel);
				//子要素の並び順制御を行う
				if (!this.ContainerModelsLoaded) {
					this.DesignerContext.GetService<IScriptService>().UpdateVariableAsync(toScript.ScriptModel, variableModel, null);
				}
			}
		}

		/// <summary>
		/// 指定した変数を複製します。
		/// </summary>
		/// <param name="variableModel">複製する変数。</param>
		/// <param name="toIndex">複製する位置。最後尾に追加する場合は-1。</param>
		public void CopyVariable(VariableModel variableModel, int toIndex = -1) {
			var toScript = this;
			// 新規変数生成
			var name = new NamingManager(GetVariableNames()).NewName(variableModel.Name);
			var copiedVariable = variableModel.Copy();
			copiedVariable.Script = toScript;
			copiedVariable.Name = name;
			copiedVariable.Setup();
			copiedVariable.IsModified = true;
			if (toIndex < 0) {
				this.Variables.Add(copiedVariable);
			} else {
				this.Variables.Insert(toIndex, copiedVariable);
			}
			if (!this.ContainerModelsLoaded) {
				this.DesignerContext.GetService<IScriptService>().CreateVariableAsync(toScript.ScriptModel, copiedVariable, null);
			}
		}

		#endregion

		#region Create Relations

		/// <summary>
		/// 処理の流れの情報を生成し追加します。
		/// </summary>
		/// <param name="from">そのRelationの始点にあたるComponent。</param>
		/// <param name="to">そのRelationの終点にあたるComponent。</param>
		public void AddProcessFlow(ComponentModel from, ComponentModel to) {
			// By default, a collapsed bracket start is replaced by its end element as the source.
			AddProcessFlow(from, to, true);
		}

		/// <summary>
		/// 処理の流れの情報を生成し追加します。
		/// </summary>
		/// <param name="from">そのRelationの始点にあたるComponent。</param>
		/// <param name="to">そのRelationの終点にあたるComponent。</param>
		public void AddProcessFlow(ComponentModel from, ComponentModel to, bool replaceBracketStartIcon) {
			Assert.NotNull(from, "From");
			Assert.NotNull(to, "To");

			//コンポーネントがブラケットの開始要素で、開始・終了要素が繋がっていないとき
			if (replaceBracketStartIcon && from is BracketComponentModel && !from.IsExpanded) {
				// When a bracket is collapsed, the flow is drawn from its end element, so
				// connecting from the visible icon continues after the whole block.
				from = ((BracketComponentModel)from).EndModel;
			}

			// Either endpoint that does not support process flows makes the call a silent no-op.
			if (!from.SupportsOutputProcessFlow || !to.SupportsInputProcessFlow) {
				return;
			}
			//Relationの型を探す
			var relation = this.CreateNewRelation(from, to, replaceBracketStartIcon);
			// A null from CreateNewRelation means this pairing is forbidden, and nothing is
			// removed or added.
			if (relation == null) {
				return;
			}
			// The removals happen only after the new relation has been accepted. A single-output
			// source loses its current process flow, and a single-input target loses its current
			// one.
			if (!from.SupportsMultipleOutput && from.OutputProcessFlow != null && this.relationTable.ContainsKey(from.OutputProcessFlow.ID)) {
				this.Relations.Remove(this.relationTable[from.OutputProcessFlow.ID]);
			}
			if (!to.SupportsMultipleInput && to.InputProcessFlow != null && this.relationTable.ContainsKey(to.InputProcessFlow.ID)) {
				this.Relations.Remove(this.relationTable[to.InputProcessFlow.ID]);
			}
			// An existing flow in the reverse direction (to → from) is removed, so the two
			// components are never linked both ways.
			foreach (var existed in to.OutputProcessFlows) {
				if (existed.ToModel == from) {
					this.Relations.Remove(existed);
				}
			}
			if (replaceBracketStartIcon && from is BracketComponentModel && !from.IsExpanded) {
				relation.FromID = ((BracketComponentModel)from).EndModel.ID;
				relation.ToID = to.ID;
			} else {
				relation.FromID = from.ID;
				relation.ToID = to.ID;
			}
			// Adding fires OnRelationModelAdded, which indexes the relation and notifies both
			// endpoints.
			this.Relations.Add(relation);
		}

		private RelationModel CreateNewRelation(ComponentModel from, ComponentModel to) {
			return this.CreateNewRelation(from, to, true);
		}

		private RelationModel CreateNewRelation(ComponentModel from, ComponentModel to, bool replaceBracketStartIcon) {
			// Components from different scripts are never linked.
			if (from.Script != to.Script) {
				return null;
			}
			//終端部がなければ繋がらない
			if (to is BracketEndModel) {
				if (from is BracketComponentModel || from is ControlLogicModel) {
					return null;
				}
			}
			if (from is BracketEndModel) {
				var bracketEndModel = (BracketEndModel)from;
				if (bracketEndModel.StartModel == to) {
					return null;
				}
			}
			// Condition, try and catch elements cannot link to their owning bracket component.
			if (from is ConditionModel) {
				var cond = (ConditionModel)from;
				if (cond.BracketComponent == to) {
					return null;
				}
			}
			if (from is TryModel) {
				var t = (TryModel)from;
				if (t.BracketComponent == to) {
					return null;
				}
			}
			if (from is CatchModel) {
				var c = (CatchModel)from;
				if (c.BracketComponent == to) {
					return null;
				}
			}

			if (from is BracketComponentModel) {
				var bracketComponentModel = (BracketComponentModel)from;
				// A collapsed bracket uses its end element through the two-argument overload,
				// which passes replaceBracketStartIcon as true.
				if (replaceBracketStartIcon && !bracketComponentModel.IsExpanded) {
					return this.CreateNewRelation(bracketComponentModel.EndModel, to);
				}
				// The relation type depends on the bracket's component name. A branch first
				// removes its existing else flow, so it keeps at most one. Try-catch brackets
				// refuse process flows, and any unknown name throws.
				switch (((BracketComponentModel)from).ComponentName) {
					case "ConditionalLoopComponent.simple":
					case "ConditionalLoopComponent.conditional":
						return new RelationModel(this.context, this, RelationType.ConditionalLoopFlow);
					case "ForeachDataProcessingCallComponent":
						return new RelationModel(this.context, this, RelationType.LoopFlow);
					case "SubprocedureComponent.simple":
					case "SubprocedureComponent.transaction":
						return new RelationModel(this.context, this, RelationType.SubprocedureFlow);
					case "BranchComponent":
						if (((BranchComponentModel)from).ElseFlow != null) {
							this.Relations.Remove(((BranchComponentModel)from).ElseFlow);
						}
						return new RelationModel(this.context, this, RelationType.ElseFlow);
					case "ConcurrentComponent":
						return new RelationModel(this.context, this, RelationType.ConcurrentFlow);
					case "TryCatchFinallyComponent":
						// Try-Catchは処理フローでつなげることを禁止する
						return null;
					default:
						throw new InvalidOperationException("Unsupported BracketComponent. comp=" + from);
				}
			} else if (to is BracketEndModel) {
				// A flow into a bracket end is a closing flow. Every other pairing is a plain
				// process flow.
				return new RelationModel(this.context, this, RelationType.BracketCloseFlow);
			} else {
				return new RelationModel(this.context, this, RelationType.ProcessFlow);
			}
		}

		/// <summary>
		/// データの流れの情報を生成し追加します。（入力名指定）
		/// </summary>
		/// <param name="inputDataName">入力名。</param>
		/// <param name="to">受け手。</param>
		/// <returns>生成したデータの流れ。</returns>
		public RelationModel AddDataFlow(string inputDataName, ComponentModel to) {
			// An empty name returns null. A component with that name becomes the source; otherwise
			// the origin component is used with the name as its output key and the target's
			// default XML input key.
			if (string.IsNullOrEmpty(inputDataName)) {
				return null;
			}

			ComponentModel from = this.LookupComponentByName(inputDataName);
			if (from != null) {
				return this.AddDataFlow(from, to);
			}

			// 見つからなかった場合ScriptOriginComponentに対して接続
			return this.AddDataFlow(this.ScriptOriginComponentModel, to, inputDataName, to.DefaultXmlInput.Key);
		}

		/// <summary>
		/// データの流れの情報を生成し追加します。
		/// </summary>
		/// <param name="from">送り手。</param>
		/// <param name="to">受け手。</param>
		/// <returns>生成したデータの流れ。</returns>
		public RelationModel AddDataFlow(ComponentModel from, ComponentModel to) {
			Assert.NotNull(from, "From");
			Assert.NotNull(to, "To");

			// Uses the default XML output of the source and the default XML input of the target;
			// both are asserted to exist.
			var outputValue = from.DefaultXmlOutput;
			var inputValue = to.DefaultXmlInput;
			Assert.NotNull(outputValue, "DefaultSourceOutput");
			Assert.NotNull(inputValue, "DefaultTargetInput");

			return this.AddDataFlow(from, to, outputValue.Key, inputValue.Key);
		}

		/// <summary>
		/// データの流れの情報を生成し追加します。
		/// </summary>
		/// <param name="from">送り手</param>
		/// <param name="to">受け手</param>
		/// <param name="sourceOutputKey">出力時の出力キー</param>
		/// <param name="targetInputKey">入力時の入力キー</param>
		/// <returns>生成したデータの流れ。</returns>
		public RelationModel AddDataFlow(ComponentModel from, ComponentModel to, string sourceOutputKey, string targetInputKey) {
			Assert.NotNull(from, "From");
			Assert.NotNull(to, "To");
			Assert.NotNull(sourceOutputKey, "SourceOutputKey");
			Assert.NotNull(targetInputKey, "TargetInputKey");

			// Components from different scripts return null, and an identical existing data flow
			// (same endpoints and keys) is returned instead of a new one, so repeated calls do not
			// create duplicates.
			if (from.Script != to.Script) {
				return null;
			}

			// 全く同じデータフローが存在するかの確認
			var exist = this.Relations.Children.FirstOrDefault(
				r => r.RelationType == RelationType.DataFlow
					&& r.FromID == from.ID
					&& r.ToID == to.ID
					&& r.Fields[RelationModel.KeyFromName].Value.ToString() == sourceOutputKey
					&& r.Fields[RelationModel.KeyToName].Value.ToString() == targetInputKey);
			if (exist != null) {
				return exist;
			}

			// A target that accepts only one input data flow loses its current one.
			if (!to.SupportsMultipleInputDataFlow && to.InputDataFlow != null && this.relationTable.ContainsKey(to.InputDataFlow.ID)) {
				this.Relations.Remove(this.relationTable[to.InputDataFlow.ID]);
			}
			// A multi-input target loses flows that already use the same input key. Merge-mode
			// variable processing is the exception and keeps them. Example: a second flow into key
			// "in" replaces the first, unless the target merges.
			if (to.SupportsMultipleInputDataFlow) {
				//マージ変数処理はtoのキーが既存でも追加可能なので上記条件
				if (!(to is VariableProcessingComponentModel) || ((VariableProcessingComponentModel)to).MappingType != MappingType.Merge) {
					foreach (var existed in to.InputDataFlows) {
						if (existed.ToName.Equals(targetInputKey)) {
							this.Relations.Remove(existed);
						}
					}
				}
			}
			var relation = new RelationModel(this.context, this, RelationType.DataFlow);
			relation.FromID = from.ID;
			relation.ToID = to.ID;
			relation.Fields[RelationModel.KeyFromName].Value = sourceOutputKey;
			relation.Fields[RelationModel.KeyToName].Value = targetInputKey;
			this.Relations.Add(relation);
			return relation;
		}

		/// <summary>
		/// メモへのリンク情報を生成し追加します。
		/// </summary>
		/// <param name="from">送り手。</param>
		/// <param name="to">受け手。</param>
		/// <returns>生成したデータの流れ。</returns>
		public RelationModel AddMemoLink(MemoModel from, ComponentModel to) {
			// The relation is built before the capability check, so an unsupported target returns
			// null and nothing is added.
			var relation = new RelationModel(this.context, this, RelationType.MemoLink);
			relation.FromID = from.ID;
			relation.ToID = to.ID;

			if (!to.SupportsInputMemoLink) {
				return null;
			}

			// A memo keeps at most one outgoing link: the existing one is removed first. If that
			// link is not indexed, InvalidOperationException is thrown.
			if (from.OutputFlows.Length > 0) {
				if (!this.relationTable.ContainsKey(from.OutputFlows[0].ID)) {
					throw new InvalidOperationException("Delete target is not found in RelationTable. relationID=" + from.OutputFlows[0].ID);
				}
				this.Relations.Remove(this.relationTable[from.OutputFlows[0].ID]);
			}
			this.Relations.Add(relation);
			return relation;
		}

		#endregion

		#region Link Table of the CollapseView

		/// <summary>
		/// スクリプトの読み込みが終わったタイミングに実行する処理です。
		/// </summary>
		public void PostProcessScriptLoading() {
			// Runs after loading so that link visibility reflects the final collapsed state of
			// every component.
			this.RefreshLinkVisibility();
		}

		/// <summary>
		/// 線の表示状態を更新します。
		/// </summary>
		public void RefreshLinkVisibility() {
			// A link is hidden when both ends are hidden. A hidden end counts as visible when it
			// has an alternative link point other than the opposite end. Example: a hidden
			// component inside a collapsed bracket may be represented by the bracket, unless the
			// bracket is the other end.
			foreach (var relation in this.Relations) {
				var fromModel = relation.FromModel;
				var toModel = relation.ToModel;
				bool isFromModelVisible = fromModel != null && fromModel.IsVisible;
				bool isToModelVisible = toModel != null && toModel.IsVisible;
				if (!isFromModelVisible && !isToModelVisible) {
					relation.IsVisible = false;
					continue;
				}
				if (!isFromModelVisible) {
					var altFromModel = ComponentModelUtil.GetAlternativeLinkPoint(fromModel);
					if (altFromModel != null && altFromModel != toModel) {
						isFromModelVisible = true;
					}
				}
				if (!isToModelVisible) {
					var altToModel = ComponentModelUtil.GetAlternativeLinkPoint(toModel);
					if (altToModel != null && altToModel != fromModel) {
						isToModelVisible = true;
					}
				}
				relation.IsVisible = isFromModelVisible && isToModelVisible;
			}
		}

		#endregion

		/// <summary>
		/// 指定したコンポーネント名に対応するComponentModelを返します。
		/// </summary>
		/// <param name="componentName">取得対象のコンポーネント名。</param>
		/// <returns>コンポーネント名に対応するComponentModel。</returns>
		public ComponentModel GetComponentByName(string componentName) {
			// Matches the Name property across all Components, while LookupComponentByName
			// compares the "name" field value over the indexed components.
			return this.Components.Children.FirstOrDefault(component => component.Name == componentName);
		}

		#endregion
	}
}
