/*
 * Describes a change to a container's children: which operation, which child and at what position.
 * The generic form can also carry the source position of a move; the non-generic form is a
 * DataModel-typed shorthand whose FromIndex is always -1.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects {
	/// <summary>
	/// 操作の種類。
	/// </summary>
	public enum ContainerOperation {
		Add,
		Remove,
		Move,
	}

	/// <summary>
	/// コンテナのイベント情報。
	/// </summary>
	/// <typeparam name="TType">含まれているクラス</typeparam>
	public class ContainerModelEventArgs<TType> : EventArgs where TType : DataModel {
		private readonly ContainerOperation operation;
		private readonly TType target;
		private readonly int index;
		private readonly int fromIndex;

		/// <summary>
		/// 操作の種類。
		/// </summary>
		public ContainerOperation Operation { get { return operation; } }

		/// <summary>
		/// 影響を受けたコンテナ。
		/// </summary>
		public TType Target { get { return target; } }

		/// <summary>
		/// 影響を受けたインデックス。
		/// </summary>
		public int Index { get { return index; } }

		/// <summary>
		/// 移動元のインデックス。
		/// </summary>
		public int FromIndex { get { return fromIndex; } }

		/// <summary>
		/// fromIndex defaults to -1, meaning no source position; MoveTo passes the child's prior
		/// position here, while add and remove leave -1.
		/// </summary>
		public ContainerModelEventArgs(ContainerOperation operation, TType model, int index, int fromIndex = -1) {
			this.operation = operation;
			target = model;
			this.index = index;
			this.fromIndex = fromIndex;
		}
	}

	/// <summary>
	/// コンテナのイベント情報。
	/// </summary>
	public class ContainerModelEventArgs : ContainerModelEventArgs<DataModel> {
		public ContainerModelEventArgs(ContainerOperation operation, DataModel model, int index)
			: base(operation, model, index, -1) {
		}
	}
}
