/*
 * Base model object that owns named fields, an ID, a parent link and a modified flag, and resolves
 * adapters. Field value changes are relayed through FieldValueChanged and mark the model modified;
 * fields referencing another model also relay that model's changes, so modifications bubble up.
 * Setting the flag to false cascades down through OnResetModified, which subclasses extend.
 * Adapter lookups try the model's own factory list first and fall back to AdapterManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.ExtensionObject;

namespace Sollador.DataSpider.Framework.DataObjects {
	/// <summary>
	/// フィールドの値が変更された時のイバントハンドラ。
	/// </summary>
	public delegate void FieldValueChangedHandler(IField sender, FieldValueChangedEventArgs args);

	public class DataModel : IAdaptable, IDisposable {

		private string id;
		private bool isModified;

		private DataModel parent;

		private bool disposed;

		private readonly List<IObjectAdapterFactory> objectAdapterFactoryList = new List<IObjectAdapterFactory>();

		Dictionary<string, IField> fields = new Dictionary<string, IField>();

		private bool isNotifyModifiedChange = true;

		public event FieldValueChangedHandler FieldValueChanged = (a, b) => { };
		public event EventHandler<ModifiedChangedEventArgs> ModifiedChanged = (a, b) => { };
		public event EventHandler Disposed = (a, b) => { };

		public DataModel() : this(null) {
		}

		/// <summary>
		/// A null or empty id is replaced by a generated one. Derived field initializers have
		/// already run when Initialize is called here, and the final reset to unmodified also runs
		/// OnResetModified.
		/// </summary>
		public DataModel(string id) {
			if (string.IsNullOrEmpty(id)) {
				id = NewGuid();
			}
			this.id = id;

			Initialize();

			IsModified = false;
		}
	
		public virtual DataModel Copy() {
			// MemberwiseClone shares the field dictionary and factory list with the source, so
			// events and fields are replaced below; the copy keeps parent and factory list but
			// gets a new ID.
			var target = (DataModel) MemberwiseClone();

			target.ModifiedChanged = (a,b) => { };
			target.Disposed = (a, b) => { };
			target.FieldValueChanged = (a,b) => {};

			target.fields = new Dictionary<string, IField>();
			foreach (var name in fields.Keys) {
				target.AddField(fields[name].Copy());
			}
			target.RenewID();

			return target;
		}
		
		public void Dispose() {
			// Repeated calls return at once, so OnDispose and Disposed run only the first time.
			// Disposed is raised after the other handlers are cleared, and its own subscribers are
			// kept.
			if(disposed) {
				return;
			}

			OnDispose();

			ModifiedChanged = (a,b) => {};
			FieldValueChanged = (a,b) => {};

			disposed = true;
			Disposed(this, EventArgs.Empty);
		}

		public virtual void OnDispose() {
		}

		#region MyRegion

		/// <summary>
		/// DataModel のオブジェクト ID
		/// Model クラスのオブジェクト管理に使用.
		/// </summary>
		public string ID {
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// 親を返す。
		/// </summary>
		/// <remarks>
		/// ダイナミック・ツリーを作る場合は親フィールドも
		/// このクラスの上に上げたほうがいいかも。
		/// </remarks>
		public DataModel Parent {
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>
		/// フィールドの一覧。
		/// </summary>
		public Dictionary<string, IField> Fields {
			get { return fields; }
		}

		#endregion

		#region MyRegion

		public bool IsModified {
			get { return isModified; }
			set {
				// The event fires only on an actual change, but assigning false always runs
				// OnResetModified, even when the flag was already false.
				if(isModified != value) {
					isModified = value;

					if(isNotifyModifiedChange) {
						ModifiedChanged(this, new ModifiedChangedEventArgs(IsModified));
					}
				}

				// 変更された状態に戻すことは出来ないので ...
				if(!isModified) OnResetModified();
			}
		}

		#endregion

		#region Adapter 機能

		/// <summary>
		/// オプジェクト・アダプタのファクトリを使ってアダプタが提供できるかどうか。
		/// </summary>
		/// <typeparam name="TType">調べるためのアダプタ</typeparam>
		/// <returns>出来れば <code>true</code></returns>
		public bool HasAdapter<TType>() where TType : class {
			// Factories are asked first; AdapterManager is consulted only when none of them can
			// supply TType.
			if (objectAdapterFactoryList.Any(factory => factory.HasAdapter<TType>())) {
				return true;
			}
			if(AdapterManager.HasAdapter<TType>(this)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// オプジェクト・アダプタのファクトリを使ってアダプタを返す。
		/// </summary>
		/// <typeparam name="TType">オブジェクトのアダプタ</typeparam>
		/// <returns>アダプタ</returns>
		public TType GetAdapter<TType>() where TType : class {
			// The first non-null adapter from the factories, in the order they were added, wins.
			foreach (var factory in objectAdapterFactoryList) {
				var t = factory.GetAdapter<TType>();
				if(t != null) {
					return t;
				}
			}
			return AdapterManager.GetAdapter<TType>(this);
		}

		#endregion

		protected virtual void Initialize() { 
		}

		public void AddField(IField field) {
			field.FieldValueChanged += OnFieldValueChanged;
			// Dictionary.Add throws ArgumentException when a field with the same name already
			// exists.
			fields.Add(field.Name, field);

			// 共通部品ならばアタッチする。
			// 子孫の部品が値を変更していたら、自分も値が変更したことにするハンドラを作る。
			if(field is IModelReferenceField) {
				var mrField = (IModelReferenceField) field;
				// Adding a reference to an already modified model marks this one modified
				// immediately.
				if(mrField.DataModel != null && mrField.DataModel.IsModified) {
					IsModified = true;
				}

				mrField.ModifiedChanged += ReferenceField_ModifiedChanged;
			}
		}

		public void RemoveField(IField field) {
			fields.Remove(field.Name);

			// 共通部品ならば、イベントセットも解除する。
			if(field is IModelReferenceField) {
				((IModelReferenceField) field).ModifiedChanged -= ReferenceField_ModifiedChanged;
			}
		}

		/// <summary>
		/// 共通部品が値変更したらイベントを流す。
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベント情報</param>
		private void ReferenceField_ModifiedChanged(object sender, ModifiedChangedEventArgs e) {
			if(e.IsModified) {
				IsModified = true;
			}
		}

		/// <summary>
		/// Relays the change, then for fields typed as a DataModel subclass moves the subscription
		/// from the old model to the new one, so edits inside the referenced model also mark this
		/// one modified.
		/// </summary>
		protected void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args) {
			FieldValueChanged(field, args);

			// 値の変更があった時、参照フィールドの場合にModified フラグを検出したいので ...
			if(field.Type.IsSubclassOf(typeof(DataModel))) {
				if(args.OldValue != null) {
					((DataModel)args.OldValue).FieldValueChanged -= OnModelReferenceFieldValueChanged;
				}

				if(args.NewValue != null) {
					((DataModel)args.NewValue).FieldValueChanged += OnModelReferenceFieldValueChanged;
				}
			}

			IsModified = true;
		}

		protected void OnModelReferenceFieldValueChanged(IField field, FieldValueChangedEventArgs args) {
			IsModified = true;
		}

		protected virtual void OnResetModified() {
			foreach(var field in Fields.Values) {
				if(field is IModelReferenceField) {
					var mrField = (IModelReferenceField)field;
					if(mrField.DataModel != null) {
						mrField.DataModel.IsModified = false;
					}
				}
			}
		}

		/// <summary>
		/// オブジェクト ID 作成
		/// </summary>
		/// <remarks>
		/// sample> aebd5cef-4ff0-4aaa-9fa2-91b212fd7f33 から - を削除し、頭に a を付加します。
		/// </remarks>
		private static string NewGuid() { return 'a' + Guid.NewGuid().ToString().Replace("-", ""); }

		/// <summary>
		/// Generated IDs are 'a' followed by the 32 hex digits of a GUID, 33 characters in all.
		/// </summary>
		public void RenewID() {
			id = NewGuid();
		}
		public void AddObjectAdapterFactory(IObjectAdapterFactory factory) {
			Assert.NotNull(factory, "ObjectAdapterFactory");

			objectAdapterFactoryList.Add(factory);
		}

		/// <summary>
		/// オブジェクト・アダプタ・ファクトリーを取り除く。
		/// </summary>
		/// <param name="factory">オブジェクト・アダプタ・ファクトリ</param>
		public void RemoveObjectAdapterFactory(IObjectAdapterFactory factory) {
			Assert.NotNull(factory, "ObjectAdapterFactory");

			objectAdapterFactoryList.Remove(factory);
		}

		/// <summary>
		/// While disabled, IsModified still changes and resets still cascade; only ModifiedChanged
		/// is not raised.
		/// </summary>
		public void DisableModifiedChangeNotification() {
			isNotifyModifiedChange = false;
		}

		public void EnableModifiedChangeNotification() {
			isNotifyModifiedChange = true;
		}
	}
}
