/*
 * Keeps an ordered list of child models and raises a before and after event around each add,
 * insert, remove and move. Each mutation fires the -ing event, changes the list, fires the -ed
 * event and marks the container modified. Added children get this container as Parent and are
 * watched, so a child turning modified marks the container too. Resetting the flag cascades to
 * every child, and Copy builds deep copies of the children with fresh IDs and no subscribers.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.DataObjects {
	public delegate void ContainerModelHandler<TType>(object sender, ContainerModelEventArgs<TType> args) where TType : DataModel;

	/// <summary>
	/// お互いの関係がコンテナであるような <see cref="DataModel"/> のクラス。
	/// </summary>
	/// <typeparam name="TType">含んでいる <see cref="DataModel"/> の型</typeparam>
	public class ContainerModel<TType> : DataModel where TType : DataModel {

		/// <summary>
		/// 含んでいる子要素が追加される前に発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelAdding = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素が削除される前に発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelRemoving = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素が移動する前に発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelMoving = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素が追加された後で発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelAdded = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素が削除された後に発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelRemoved = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素が移動した後に発行されるイベント。
		/// </summary>
		public event ContainerModelHandler<TType> ChildModelMoved = (a, b) => { };

		/// <summary>
		/// 含んでいる子要素のリスト。
		/// これを直に扱って、イベントハンドラが呼ばれない事のないように気をつける。
		/// </summary>
		private List<TType> children = new List<TType>();

		public ContainerModel() : base() {
		}

		public ContainerModel(string id) : base(id) {
		}

		protected override void Initialize() {
		}

		public override void OnDispose() {
			base.OnDispose();

			ClearChildModelHandlers();

			GC.SuppressFinalize(this);
		}

		private void ClearChildModelHandlers() {
			ChildModelAdding = (a, b) => { };
			ChildModelRemoving = (a, b) => { };
			ChildModelMoving = (a, b) => { };
			ChildModelAdded = (a, b) => { };
			ChildModelRemoved = (a, b) => { };
			ChildModelMoved = (a, b) => { };
		}

		public TType this[int index] {
			get { return children[index]; }
		}

		public virtual TType[] Children {
			get { return children.ToArray(); }
		}

		public int ChildCount {
			get { return children.Count; }
		}

		/// <summary>
		/// 要素を末尾に追加する。
		/// </summary>
		/// <param name="model">要素</param>
		public void Add(TType model) {
			ChildModelAdding(this, new ContainerModelEventArgs<TType>(ContainerOperation.Add, model, children.Count - 1));

			children.Add(model);
			model.Parent = this;
			// Subscribing lets a child that becomes modified flag this container; RemoveAt
			// unsubscribes the same handler.
			model.ModifiedChanged += OnChildModifiedChanged;

			ChildModelAdded(this, new ContainerModelEventArgs<TType>(ContainerOperation.Add, model, children.Count - 1));
			IsModified = true;
		}

		/// <summary>
		/// 指定した位置に要素を追加する。
		/// </summary>
		/// <param name="index">位置</param>
		/// <param name="model">要素</param>
		public void Insert(int index, TType model) {
			ChildModelAdding(this, new ContainerModelEventArgs<TType>(ContainerOperation.Add, model, index));

			// List.Insert accepts positions from 0 to ChildCount inclusive; inserting at
			// ChildCount appends.
			children.Insert(index, model);
			model.Parent = this;
			model.ModifiedChanged += OnChildModifiedChanged;

			ChildModelAdded(this, new ContainerModelEventArgs<TType>(ContainerOperation.Add, model, index));
			IsModified = true;
		}

		public void RemoveAt(int index) {
			// Reading the child first lets both events and the unsubscribe refer to it; an
			// out-of-range index throws here, before any event.
			TType child = children[index];

			ChildModelRemoving(this, new ContainerModelEventArgs<TType>(ContainerOperation.Remove, child, index));

			child.Parent = null;
			child.ModifiedChanged -= OnChildModifiedChanged;
			children.RemoveAt(index);

			ChildModelRemoved(this, new ContainerModelEventArgs<TType>(ContainerOperation.Remove, child, index));
			IsModified = true;
		}

		/// <summary>
		/// 指定した要素を削除する。
		/// </summary>
		/// <param name="model">要素</param>
		/// <returns>存在していたら <code>true</code></returns>
		public bool Remove(TType model) {
			var index = children.IndexOf(model);

			if(index >= 0) {
				RemoveAt(index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Places the child so it ends before the element that held index beforehand; removing it
		/// first shifts later positions down, which the decrement corrects. With five children,
		/// moving the one at 1 to 4 lowers index to 3 and inserts there, before the old fifth
		/// element; the moving event reports Index 4, the moved event 3, both with FromIndex 1.
		/// </summary>
		public void MoveTo(int index, TType model) {
			// 移動元を移動先から削除し、移動先に追加する。

			var fromIndex = children.IndexOf(model);

			ChildModelMoving(this, new ContainerModelEventArgs<TType>(ContainerOperation.Move, model, index, fromIndex));

			children.RemoveAt(fromIndex);

			if(fromIndex < index) {
				index--;
			}

			if(index < children.Count) {
				children.Insert(index, model);
			}
			else {
				children.Add(model);
			}

			ChildModelMoved(this, new ContainerModelEventArgs<TType>(ContainerOperation.Move, model, index, fromIndex));
			IsModified = true;
		}

		/// <summary>
		/// 要素を含んでいるかどうか。
		/// </summary>
		/// <param name="model">要素</param>
		/// <returns>含んでいたら <code>true</code> </returns>
		public bool Contains(TType model) {
			foreach(var child in children) {
				if(child == model) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 要素を全て削除する．
		/// </summary>
		public void Clear() {
			// Removing from the front one at a time raises the removing and removed events for
			// every child, each reporting index 0.
			while(children.Count > 0) {
				RemoveAt(0);
			}
		}

		/// <summary>
		/// 要素のインデックスを返す。
		/// </summary>
		/// <param name="model">要素</param>
		/// <returns>インデックス</returns>
		public int IndexOf(TType model) {
			return children.IndexOf(model);
		}

		public IEnumerator<TType> GetEnumerator() {
			foreach(var child in children) {
				yield return child;
			}
		}

		/// <summary>
		/// 複写メソッド。
		/// </summary>
		/// <returns>複写したオブジェクト</returns>
		public override DataModel Copy() {
			// children とか ID のコピー
			var target = (ContainerModel<TType>) base.Copy();

			// children に show データが入っている状態なので，
			// 初期化してからコピーする
			target.children = new List<TType>();

			// The copy starts with no child event subscribers of its own.
			target.ClearChildModelHandlers();

			// Adding each copy through Add sets its Parent to the new container and hooks its
			// modified handler, which a raw list copy would not.
			foreach(var child in children) {
				target.Add((TType)child.Copy());
			}

			// Add marked the copy modified; setting false clears it and, through OnResetModified,
			// every copied child's flag.
			target.IsModified = false;

			return target;
		}

		/// <summary>
		/// コピーメソッド。
		/// </summary>
		/// <param name="target">複写先</param>
		public void CopyTo(ContainerModel<TType> target) {
			// modelRef, id のコピーは複写せずに，
			// children だけを複写する．(ShowOperation で使用されるコピー用)

			// 複写前に target の children を初期化
			target.children = new List<TType>();
			// Unlike Copy, the target keeps its ID and handlers, and with at least one child it
			// ends up modified, since Add sets the flag and nothing resets it.
			foreach(var child in children) {
				target.Add((TType)child.Copy());
			}
		}

		protected override void OnResetModified() {
			base.OnResetModified();

			// Runs after the base reset, so referenced models are cleared first and then each
			// child, whose own reset recurses into its children.
			children.ForEach(delegate(TType child) {
				child.IsModified = false;
			});
		}

		private void OnChildModifiedChanged(object sender, ModifiedChangedEventArgs e) {
			// Only a child turning modified propagates; a child reset to unmodified leaves the
			// container's flag alone.
			if(e.IsModified) {
				IsModified = true;
			}
		}
	}
}
