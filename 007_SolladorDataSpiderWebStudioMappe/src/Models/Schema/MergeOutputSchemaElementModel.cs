/*
 * Models an element of the output schema for a mapper that merges several input schemata. Each
 * input link slot belongs to one input schema, and one extra final slot takes the merge logic
 * stream. The constructor sizes InputLinks and the handler-type array to the document's input
 * schema count plus one and subscribes to the document's add, remove and move events.
 * OnInputSchemaChanged then rebuilds both arrays and moves each existing link to the slot of the
 * schema its source belongs to. NextConnectableIndex, GetConnectableDataLinkIndex and
 * CanSetInputLink share one rule: slot i accepts only nodes under input schema i's root, and the
 * last slot accepts only a merge logic.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// 複数入力マッパーの出力スキーマ要素です。
    /// </summary>
    public class MergeOutputSchemaElementModel : SchemaElementModel
    {
        /// <summary>
        /// Document whose InputSchemata order defines the slot numbering; the constructor
        /// subscribes to its schema events, so this element is rebuilt whenever that list changes.
        /// </summary>
        private readonly MergeMappingDocumentModel mappingDocumentModel;
        
        /// <summary>
        /// Runs parallel to InputLinks with one entry per slot: HandlerType.All for every
        /// input-schema slot and HandlerType.Loop for the last one. A schema change replaces the
        /// array instead of resizing it, so InputTypes then returns a new array.
        /// </summary>
        private HandlerType[] inputHandlerTypes;

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="name">要素名。</param>
        /// <param name="mappingDocumentModel">マッピングドキュメントのモデル。</param>
        public MergeOutputSchemaElementModel(string name, MergeMappingDocumentModel mappingDocumentModel)
            : this(name, mappingDocumentModel, null)
        {
        }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="name">要素名。</param>
        /// <param name="mappingDocumentModel">マッピングドキュメントのモデル。</param>
        /// <param name="id">ID。</param>
        public MergeOutputSchemaElementModel(string name, MergeMappingDocumentModel mappingDocumentModel, string id)
            : base(name, MappingIOModel.InputOutput.Output, id)
        {
            this.mappingDocumentModel = mappingDocumentModel;
            //Merge入力で使用するため、入力スキーマ(Mapping等)と+1している
            InputLinks = new LinkModel[mappingDocumentModel.InputSchemata.Length + 1];

            // Example: with 2 input schemata there are 3 slots, so slots 0 and 1 get All and slot
            // 2 (LoopConnectIndex) gets Loop. LoopConnectIndex reads InputLinks.Length, so
            // InputLinks must be assigned before this loop.
            this.inputHandlerTypes = new HandlerType[mappingDocumentModel.InputSchemata.Length + 1];
            for (int i = 0; i < LoopConnectIndex; i++)
            {
                this.inputHandlerTypes[i] = HandlerType.All;
            }
            this.inputHandlerTypes[this.LoopConnectIndex] = HandlerType.Loop;

            // 入力スキーマの更新に合わせて出力スキーマも更新する
            mappingDocumentModel.InputSchemaAdded += OnInputSchemaChanged;
            // Removal and reordering use the same handler, because it recomputes every slot from
            // the current schema list.
            mappingDocumentModel.InputSchemaRemoved += OnInputSchemaChanged;
            mappingDocumentModel.InputSchemaMoved += OnInputSchemaChanged;

        }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="source">コピー元の要素。</param>
        /// <param name="mappingDocumentModel">マッピングドキュメントのモデル。</param>
        public MergeOutputSchemaElementModel(SchemaElementModel source, MergeMappingDocumentModel mappingDocumentModel)
            : this(source.Name, mappingDocumentModel)
        {
            // Each key of this element's Fields is read from source.Fields, so the source needs
            // the same field keys.
            foreach (string key in Fields.Keys)
            {
                Fields[key].Value = source.Fields[key].Value;
            }
            //Elements
            foreach (var child in source.Elements)
            {
                // Children are rebuilt recursively as merge output models on the same document, so
                // every descendant gets its own slot arrays and its own schema-change
                // subscriptions.
                this.Elements.Add(new MergeOutputSchemaElementModel(child, mappingDocumentModel));
            }
            //Attributes
            foreach (var child in source.Attributes)
            {
                this.Attributes.Add(new MergeOutputSchemaAttributetModel(child, mappingDocumentModel));

            }
            //Namespaces
            source.Namespaces.CopyTo(this.Namespaces);            
        }

        /// <summary>
        /// コピーを作成します。
        /// </summary>
        /// <returns>コピー。</returns>
        public override DataModel Copy()
        {
            // Unlike the copy constructor, children and namespaces are copied through the
            // collections' CopyTo instead of being rebuilt as merge output models.
            var copy = new MergeOutputSchemaElementModel(Name, mappingDocumentModel);

            foreach (string key in Fields.Keys)
            {
                copy.Fields[key].Value = Fields[key].Value;
            }
            Elements.CopyTo(copy.Elements);
            Attributes.CopyTo(copy.Attributes);
            Namespaces.CopyTo(copy.Namespaces);

            return copy;
        }

        /// <summary>
        /// 各入力インデックスに接続可能なHandlerTypeの配列。
        /// </summary>
        public override HandlerType[] InputTypes
        {
            get
            {
                return inputHandlerTypes;
            }
        }

        /// <summary>
        /// バインド先の相互参照用の要素を作成します。
        /// </summary>
        /// <param name="src">移し先の要素。</param>
        /// <returns>作成した要素。</returns>
        protected override SchemaElementModel CopyForBindMutual(SchemaElementModel src)
        {
            // Mutual-binding copies stay merge output models on the same document, so the linked
            // elements keep the per-schema slot rules.
            return new MergeOutputSchemaElementModel(src, mappingDocumentModel);
        }

        /// <summary>
        /// バインド先の相互参照用の属性を作成します。
        /// </summary>
        /// <param name="src">移し先の属性。</param>
        /// <returns>作成した属性。</returns>
        protected override SchemaAttributeModel CopyForBindMutual(SchemaAttributeModel src)
        {
            return new MergeOutputSchemaAttributetModel(src, mappingDocumentModel);
        }

        /// <summary>
        /// 新しく接続可能なインデックスを取得します。
        /// </summary>
        /// <param name="input">接続のモデル。</param>
        /// <returns>接続可能なインデックス。</returns>
        public override int NextConnectableIndex(InputSource input)
        {
            // A schema node maps to the slot of the input schema it belongs to; the merge-logic
            // case applies only when no input schema matches.
            int index = GetConnectableDataLinkIndex(input);
            if (index >= 0)
            {
                return index;
            }
            else
            {
                // A merge logic always goes to the final slot; for example, with 3 input schemata
                // that is index 3.
                if (input is LogicModel && ((LogicModel)input).IsMergeLogic)
                {
                    return InputLinks.Length - 1;
                }
                else
                {
                    // Any other source, such as a non-merge logic or a node from an unrelated
                    // schema, is rejected with an exception instead of a -1 index.
                    throw new MappingException(MapperStrings.MergeOutputElementMustLinkFromInputSchema);
                }
            }
        }

        /// <summary>
        /// 指定された接続を接続可能なインデックスを取得します。
        /// </summary>
        /// <param name="input">接続のモデル。</param>
        /// <returns>接続可能なインデックス。</returns>
        public int GetConnectableDataLinkIndex(InputSource input)
        {
            // Element and attribute sources are both reduced to their root element, so any node in
            // an input schema tree identifies that schema; any other kind of input returns -1.
            SchemaElementModel target = null;
            if (input is SchemaElementModel)
            {
                target = ((SchemaElementModel)input).GetRootElement();
            }
            else if(input is SchemaAttributeModel)
            {
                target = ((SchemaAttributeModel)input).GetRootElement();
            }
            else
            {
                return -1;
            }
            int i = 0;
            // The position in InputSchemata is the slot number. Roots are compared by reference,
            // so the first schema whose RootElement is that same object wins, and -1 means none
            // matched.
            foreach (InputSchemaModel inputSchema in mappingDocumentModel.InputSchemata)
            {
                if (inputSchema.RootElement == target)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// 接続可能かを取得します。
        /// </summary>
        /// <param name="index">接続のインデックス。</param>
        /// <param name="input">接続のモデル。</param>
        /// <param name="message">メッセージ。</param>
        /// <returns>true：可能。false：不可能。</returns>
        public override bool CanSetInputLink(int index, InputSource input, out string message)
        {
            message = "";

            // 結合対象スキーマへMergeLogicのストリーム入力を許可する
            if (index == InputLinks.Length - 1)
            {
                if (!(input is LogicModel) || !((LogicModel)input).IsMergeLogic)
                {
                    message = MapperStrings.MergeOutputElementMustLinkFromInputSchema;
                    return false;
                }
            }
            else
            {
                // 複数スキーマ使用可能なマッピングかつ、XMLストリーム入力
                SchemaElementModel model = null;
                // For an input that is neither an element nor an attribute, model stays null and
                // is compared as null against the schema root.
                if (input is SchemaElementModel)
                {
                    model = ((SchemaElementModel)input).GetRootElement();
                }
                else if (input is SchemaAttributeModel)
                {
                    model = ((SchemaAttributeModel)input).GetRootElement();
                }
                // Here index is below InputLinks.Length - 1, which equals InputSchemata.Length
                // while the arrays are in step, so it names an existing schema.
                InputSchemaModel schema = mappingDocumentModel.InputSchemata[index];
                if (schema.RootElement != model)
                {
                    message = MapperStrings.MergeOutputElementMustLinkFromInputSchema;
                    return false;
                }
            }
            // Passing the slot check only lets the base class run its own checks; the caller gets
            // the base class's result and message.
            return base.CanSetInputLink(index, input, out message);
        }

        /// <summary>
        /// 全てのスキーマ結合時に使用するインデックスを取得します。
        /// </summary>
        public int LoopConnectIndex
        {
            //No0が入力スキーマのため全ての結合(Merge処理)で使用するインデックスは最後にする
            get { return InputLinks.Length - 1; }
        }

        /// <summary>
        /// Rebuilds the slot arrays after any schema add, remove or move by working out each link's
        /// slot again from the root of its source.
        /// </summary>
        private void OnInputSchemaChanged(object sender, SchemaUpdatedEventArgs e)
        {
            LinkModel[] oldLinks = this.InputLinks;
            LinkModel[] newLinks = new LinkModel[mappingDocumentModel.InputSchemata.Length + 1];
            // マージ接続は常に配列最後のインデックス
            if (oldLinks[LoopConnectIndex] != null)
            {
                // The merge link keeps its place at the end; for example, going from 2 to 3
                // schemata moves it from index 2 to 3. LoopConnectIndex must be read before
                // InputLinks is replaced, because that property follows the current array.
                oldLinks[LoopConnectIndex].ConnectorIndex = newLinks.Length - 1;
                newLinks[newLinks.Length - 1] = oldLinks[LoopConnectIndex];
            }
            for (var i = 0; i < oldLinks.Length-1; i++)
            {
                // 任意接続
                if (oldLinks[i] != null)
                {
                    // Example: if schema B moves from position 1 to 0, its link is found again and
                    // placed at index 0. A link whose schema was removed gets -1 and is left out
                    // of the new array.
                    var index = GetConnectableDataLinkIndex(oldLinks[i].InputSource);
                    if (index >= 0)
                    {
                        oldLinks[i].ConnectorIndex = index;
                        newLinks[index] = oldLinks[i];
                    }
                }
            }
            // Handler types are rebuilt after this assignment because LoopConnectIndex now
            // reflects the new length.
            InputLinks = newLinks;

            this.inputHandlerTypes = new HandlerType[mappingDocumentModel.InputSchemata.Length + 1];
            for (int i = 0; i < LoopConnectIndex; i++)
            {
                this.inputHandlerTypes[i] = HandlerType.All;
            }
            this.inputHandlerTypes[this.LoopConnectIndex] = HandlerType.Loop;
        }

    }
}
