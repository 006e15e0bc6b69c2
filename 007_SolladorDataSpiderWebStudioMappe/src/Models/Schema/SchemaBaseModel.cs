/*
 * Base for input and output schema models. It holds a root SchemaElementModel in a model-reference
 * field and builds elements and attributes through the SchemaNodeModelFactory given to the
 * constructor, which also decides whether the schema is input or output. Assigning RootElement
 * first tries to fold an equivalent new tree into the existing one, keeping the existing element
 * objects; the root is replaced, and RootElementUpdated raised, only when there is nothing to
 * merge with or the trees are not equivalent. SetRootElement moves the SchemaUpdated subscription
 * from the old root to the new one, so SchemaChanged always follows the current root. SetSchema
 * and SetIOValueConstraint parse schema XML into a new root through that same setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public abstract class SchemaBaseModel : DataModel
	{
		public const string KeyRootElement = "rootElement";

		private readonly SchemaNodeModelFactory factory;

		/// <summary>
		/// All three events start with empty handlers so they can be raised without null checks.
		/// </summary>
		public event EventHandler<SchemaRootElementEventArgs> RootElementUpdated = (sender, e) => { };

		public event EventHandler RelationsChanged = (sender, e) => { };

		public event EventHandler SchemaChanged = (sender, e) => { };

		public SchemaBaseModel(SchemaNodeModelFactory factory)
		{
			this.factory = factory;
		}

		protected override void Initialize()
		{
			base.Initialize();
			ModelReferenceField<SchemaElementModel> rootElementField = new ModelReferenceField<SchemaElementModel>(KeyRootElement);
			AddField(rootElementField);
		}

		/// <summary>
		/// Returns false here, so schema editing is off unless a subclass overrides this.
		/// </summary>
		public virtual bool CanEditSchema
		{
			get
			{
				return false;
			}
		}

		public SchemaElementModel RootElement
		{
			get
			{
				return (SchemaElementModel)this.Fields[KeyRootElement].Value;
			}
			set
			{
				// When a subclass reports IsIgnoreSchemaUpdate, assignments are silently dropped,
				// including those from SetSchema and CreateRootElement.
				if (IsIgnoreSchemaUpdate)
				{
					return;
				}
				bool schemaMerged = false;
				// A merge is tried only when both the old and the new roots exist; setting the
				// first root, or setting null, always replaces.
				if (RootElement != null && value != null)
				{
					schemaMerged = MergeSchemaElement(RootElement, value);
				}
				if (!schemaMerged)
				{
					// The old root is saved before SetRootElement overwrites the field, so the
					// event can carry both values.
					SchemaElementModel oldValue = RootElement;
					SetRootElement(value);
					this.NotifyRootElementUpdated(oldValue, value);
				}
			}
		}

		protected virtual bool IsIgnoreSchemaUpdate
		{
			get
			{
				return false;
			}
		}

		public MappingIOModel.InputOutput InputOutput
		{
			get
			{
				return this.factory.InputOutput;
			}
		}

		/// <summary>
		/// 初期ロード時に使用するメソッドです。
		/// 対象の<see cref="SchemaElementModel"/>情報をModelに設定します。
		/// </summary>
		/// <param name="rootElement">Root Element</param>
		public void SetInitialRootElement(SchemaElementModel rootElement)
		{
			// Unlike the RootElement setter, this skips the ignore check and the merge attempt,
			// and raises no RootElementUpdated.
			this.SetRootElement(rootElement);
		}

		private void SetRootElement(SchemaElementModel rootElement)
		{
			SchemaElementModel oldRootElement = RootElement;
			// Detaching from the old root first means a replaced tree no longer raises
			// SchemaChanged on this model.
			if (oldRootElement != null)
			{
				oldRootElement.SchemaUpdated -= OnRootElementSchemaUpdated;
			}
			if (rootElement != null)
			{
				rootElement.SchemaUpdated += OnRootElementSchemaUpdated;
			}
			this.Fields[KeyRootElement].Value = rootElement;
		}

		public void CreateRootElement()
		{
			RootElement = this.factory.CreateSchemaElementModel("root");
		}

		public SchemaElementModel CreateElement(string name, string comment = "", string predicate = "")
		{
			SchemaElementModel schemaElement = this.factory.CreateSchemaElementModel(name);
			schemaElement.Comment = comment;
			schemaElement.Predicate = predicate;
			return schemaElement;
		}

		public SchemaElementModel CopyElement(SchemaElementModel src)
		{
			return this.factory.CopySchemaElementModel(src);
		}

		public SchemaAttributeModel CreateAttribute(string name, string comment = "")
		{
			SchemaAttributeModel schemaAttribute = this.factory.CreateSchemaAttributeModel(name);
			schemaAttribute.Comment = comment;
			return schemaAttribute;
		}

		public void SetIOValueConstraint(IOValueConstraint constraint)
		{
			// Only an XML constraint with non-empty schema text changes the root; any other
			// constraint leaves it as it is.
			if (constraint.IOType == IoType.Xml && !string.IsNullOrEmpty(constraint.Schema))
			{
				this.SetSchema(constraint.Schema);
			}
		}

		/// <summary>
		/// schemaをparseし、RootElementに格納する。
		/// </summary>
		/// <param name="xml">schemaを表すxml</param>
		public void SetSchema(string xml)
		{
			RootElement = SchemaParser.Parse(xml, this.factory);
		}

		/// <summary>
		/// schemaをparseし、SchemaElementModelを構築する。
		/// RootElementに格納はされない。
		/// </summary>
		/// <param name="schema">schemaを表すxml</param>
		/// <returns>解析結果のschema</returns>
		public SchemaElementModel ParseSchema(string schema)
		{
			return SchemaParser.Parse(schema, this.factory);
		}

		/// <summary>
		/// <see cref="RootElement"/> が TableModel Schemaかどうか判定する。
		/// </summary>
		/// <returns>
		/// <c>true</c> : TableModel Schemaである。
		/// <c>false</c> TableModel Schemaでない。
		/// </returns>
		public bool IsTableModelSchema()
		{
			if (RootElement == null)
			{
				return false;
			}
			return SchemaUtil.IsTableModelSchema(RootElement);
		}

		/// <summary>
		/// <see cref="RootElementUpdated"/> イベントを発生させる。
		/// </summary>
		/// <param name="oldValue">変更前の <see cref="SchemaElementModel"/>。</param>
		/// <param name="rootElement">変更後の <see cref="SchemaElementModel"/>。</param>
		public void NotifyRootElementUpdated(SchemaElementModel oldValue, SchemaElementModel rootElement)
		{
			this.RootElementUpdated(this, new SchemaRootElementEventArgs(oldValue, rootElement));
		}

		protected void NotifyRelationsChanged()
		{
			this.RelationsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// スキーマの各要素をマージする。
		/// </summary>
		/// <param name="original">変更対象の <see cref="SchemaElementModel"/>。</param>
		/// <param name="newone"><paramref name="original"/>へコピーする構造を持つ <see cref="SchemaElementModel"/>。</param>
		/// <returns><paramref name="newone"/>が<paramref name="original"/>と同等であるならば<c>true</c>が返り、<paramref name="original"/>へのマージが行われる。</returns>
		protected bool MergeSchemaElement(SchemaElementModel original, SchemaElementModel newone)
		{
			// When IsEquivalentTo holds, the new tree's content is folded into original, and
			// returning true tells the RootElement setter to keep the root and raise no event.
			if (original.IsEquivalentTo(newone))
			{
				ReplaceSchemaElement(original, newone);
				return true;
			}
			return false;
		}

		/// <summary>
		/// スキーマの各要素を新スキーマで置き換える。
		/// </summary>
		/// <param name="original">現スキーマ</param>
		/// <param name="newone">新スキーマ</param>
		private void ReplaceSchemaElement(SchemaElementModel original, SchemaElementModel newone)
		{
			// This element's attributes and namespaces are reconciled before its child elements.
			// For each position i of newone, a child with the same QName and Comment is looked for
			// in original from i onward; a match is merged recursively and moved to i, and
			// otherwise newone's child is inserted at i. Example: original [a,b,c] with newone
			// [b,d]: at i=0, b is found at 1 and moved, giving [b,a,c]; at i=1 there is no d, so
			// it is inserted, giving [b,d,a,c]; the trailing loop then removes indexes 3 and 2,
			// leaving [b,d].
			MergeSchemaAttributes(original, newone);
			MergeSchemaNamespaces(original, newone);
			for (int i = 0; i < newone.Elements.ChildCount; ++i)
			{
				SchemaElementModel newoneElement = newone.Elements[i];
				bool found = false;
				// Starting at j = i skips the prefix that already lines up with newone.
				for (int j = i; j < original.Elements.ChildCount; ++j)
				{
					SchemaElementModel originalElement = original.Elements[j];
					if (originalElement.QName == newoneElement.QName && originalElement.Comment == newoneElement.Comment)
					{
						ReplaceSchemaElement(originalElement, newoneElement);
						if (i != j)
						{
							original.Elements.MoveTo(i, originalElement);
							// The 1-based position set here is overwritten just below whenever it
							// differs from newone's predicate, so the predicate ends up equal to
							// newone's either way.
							originalElement.Predicate = (i + 1).ToString();
						}
						if (originalElement.Type != newoneElement.Type)
						{
							originalElement.Type = newoneElement.Type;
						}
						if (originalElement.Predicate != newoneElement.Predicate)
						{
							originalElement.Predicate = newoneElement.Predicate;
						}
						found = true;
						break;
					}
				}
				if (!found)
				{
					//該当する要素が見つからなかったら新規追加
					original.Elements.Insert(i, newoneElement);
				}
			}
			//newoneに無い要素を削除
			for (int i = (original.Elements.ChildCount - 1); i >= newone.Elements.ChildCount; --i)
			{
				// Children at or beyond newone's count are leftovers from original; they are
				// removed from the end so that the remaining indexes stay valid.
				original.Elements.RemoveAt(i);
			}
		}

		/// <summary>
		/// スキーマの各属性をマージする。
		/// </summary>
		/// <param name="original">変更対象の <see cref="SchemaElementModel"/>。</param>
		/// <param name="newone">新しい属性を持つ <see cref="SchemaElementModel"/>。</param>
		private void MergeSchemaAttributes(SchemaElementModel original, SchemaElementModel newone)
		{
			// Attributes without an equivalent in newone are removed, and then newone's attributes
			// without an equivalent in original are added; matching attributes keep their original
			// objects.
			SchemaAttributeModel[] removeAttributes = original.Attributes.Children.Filter(attribute => newone.Attributes.Children.Find(attr => attribute.IsEquivalentTo(attr)) == null);
			Array.ForEach(removeAttributes, attribute => original.Attributes.Remove(attribute));
			SchemaAttributeModel[] addAttributes = newone.Attributes.Children.Filter(attribute => original.Attributes.Children.Find(attr => attribute.IsEquivalentTo(attr)) == null);
			Array.ForEach(addAttributes, attribute => original.Attributes.Add(attribute));
		}

		private void MergeSchemaNamespaces(SchemaElementModel original, SchemaElementModel newone)
		{
			foreach (SchemaNamespaceModel ns in original.Namespaces.Children)
			{
				// Namespaces are reconciled the same way, by IsEquivalentTo: unmatched ones in
				// original are removed, then unmatched ones from newone are added.
				SchemaNamespaceModel res = newone.Namespaces.Children.FirstOrDefault(n => ns.IsEquivalentTo(n));
				if (res == null)
				{
					original.Namespaces.Remove(ns);
				}
			}

			foreach (SchemaNamespaceModel ns in newone.Namespaces)
			{
				SchemaNamespaceModel res = original.Namespaces.Children.FirstOrDefault(n => ns.IsEquivalentTo(n));
				if (res == null)
				{
					original.Namespaces.Add(ns);
				}
			}
		}

		private void OnRootElementSchemaUpdated(object sender, EventArgs eventArgs)
		{
			// Any schema update under the current root is raised again as SchemaChanged from this
			// model.
			this.SchemaChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Event data for RootElementUpdated. OldValue is null when the first root is set, and NewValue
	/// is null when the root is cleared.
	/// </summary>
	public class SchemaRootElementEventArgs : EventArgs
	{
		private readonly SchemaElementModel oldValue;

		private readonly SchemaElementModel newValue;

		public SchemaRootElementEventArgs(SchemaElementModel oldValue, SchemaElementModel newValue)
		{
			this.newValue = newValue;
			this.oldValue = oldValue;
		}

		public SchemaElementModel NewValue
		{
			get
			{
				return this.newValue;
			}
		}

		public SchemaElementModel OldValue
		{
			get
			{
				return this.oldValue;
			}
		}
	}
}
