/*
 * Converts between a TreeProperty tree and a WizardModel that holds one structured (input) root
 * and one format (output) root. Deserialize dispatches the root's "input" child to the group,
 * record and field readers and its "output" child to the field reader. Each model node gets its
 * Parent before its children are read, and OnInitializeFinished is called only after its children
 * are added. Serialize rebuilds a "root" node with "input" and "output" children. The
 * StructuredTextType given to the constructor is stamped on every node created while reading, and
 * it decides which field attributes are written.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using System;
    using System.Collections.Generic;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Models.StructuredText;
    using Models.Properties;

    /// <summary>
    /// 構造テキスト定義編集WizardのModelのシリアライザです。
    /// </summary>
    /// <seealso cref="TreeProperty"/>
    /// <seealso cref="StructuredRoot"/>
    /// <seealso cref="FormatRoot"/>
    /// <seealso cref="StructuredGroup"/>
    /// <seealso cref="StructuredRecord"/>
    /// <seealso cref="StructuredField"/>
    public class ModelSerializer
    {
        /// <summary>
        /// 構造テキスト定義の種類。
        /// </summary>
        private readonly StructuredTextType type;
        
        /// <summary>
        /// シリアライザを初期化します。
        /// </summary>
        /// <param name="type">構造テキスト定義の種類。</param>
        public ModelSerializer(StructuredTextType type)
        {
            // Fixed for the serializer's lifetime. SerializeField switches on it and throws
            // ArgumentException for any value other than FixedLength or VariableLength, so a
            // serializer built with another type can read but cannot write fields.
            this.type = type;
        }

        #region デシリアライズ
        /// <summary>
        /// TreePropertyを<see cref="StructuredText.WizardModel"/>にデシリアライズします。
        /// </summary>
        /// <param name="treeProperty"><see cref="StructuredText.WizardModel"/>に含まれている構造テキスト情報。</param>
        /// <returns><see cref="StructuredRoot"/>と<see cref="FormatRoot"/>を含んでいる<see cref="StructuredText.WizardModel"/>のインスタンス。</returns>
        public WizardModel Deserialize(TreeProperty treeProperty)
        {
            // StructuredNodes and FormatNodes stay null unless a matching child is found. A tree
            // with children but no "input" node therefore leaves StructuredNodes null instead of
            // falling back to a default root.
            WizardModel wizardModel = new WizardModel();
            
            // Only the child count is tested. RootNode and its Children array are expected to be
            // non-null.
            if (treeProperty.RootNode.Children.Length > 0)
            {
                // Children are matched by name only, and any child other than input or output is
                // skipped. If two "input" children exist, the later one replaces the earlier, so
                // only the last of each kind survives.
                foreach (TreeProperty.Node child in treeProperty.RootNode.Children)
                {
                    if (Nodes.IsInput(child))
                    {
                        StructuredRoot structuredRoot = DeserializeStructuredModel(child);
                        // The root is wrapped in a one-element array because the model exposes the
                        // top level as an array of tree nodes.
                        wizardModel.StructuredNodes = new ITreeNode[] { structuredRoot };
                    }
                    else if (Nodes.IsOutput(child))
                    {
                        FormatRoot formatRoot = DeserializeFormatModel(child);
                        wizardModel.FormatNodes = new ITreeNode[] { formatRoot };
                    }
                }
            }
            else
            {
                // 定義がない場合は、デフォルト定義を作る
                StructuredRoot structuredRoot = new StructuredRoot(type);
                // The default roots get OnInitializeFinished just like deserialized ones, so both
                // paths hand the wizard roots in the same finished state.
                structuredRoot.OnInitializeFinished();
                wizardModel.StructuredNodes = new ITreeNode[] { structuredRoot };

                FormatRoot formatRoot = new FormatRoot(type);
                formatRoot.OnInitializeFinished();
                wizardModel.FormatNodes = new ITreeNode[] { formatRoot };
            }
            
            return wizardModel;
        }
        
        /// <summary>
        /// "input"ノードをデシリアライズします。
        /// </summary>
        /// <param name="structuredRootNode">"input"ノード。</param>
        /// <returns>デシリアライズされた<see cref="StructuredRoot"/>のインスタンス。</returns>
        private StructuredRoot DeserializeStructuredModel(TreeProperty.Node structuredRootNode)
        {
            // The root is created before its children so that each group and record can take it as
            // Parent.
            StructuredRoot structuredRoot = new StructuredRoot(type);
            // Groups and records are added in document order. A record may sit directly under
            // "input", while records inside a group are wrapped in a "records" node. Other
            // children are skipped.
            foreach (TreeProperty.Node child in structuredRootNode.Children)
            {
                if (Nodes.IsGroup(child))
                {
                    structuredRoot.Add(DeserializeGroup(structuredRoot, child));
                }
                else if (Nodes.IsRecord(child))
                {
                    structuredRoot.Add(DeserializeRecord(structuredRoot, child));
                }
            }
            
            // Called only after every child has been added, which matches the order used for
            // groups, records and fields.
            structuredRoot.OnInitializeFinished();
            return structuredRoot;
        }

        /// <summary>
        /// "output"ノードをデシリアライズします。
        /// </summary>
        /// <param name="formatRootNode">"output"ノード。</param>
        /// <returns>デシリアライズされた<see cref="FormatRoot"/>のインスタンス。</returns>
        private FormatRoot DeserializeFormatModel(TreeProperty.Node formatRootNode)
        {
            // The format root holds fields directly, with no groups or records.
            FormatRoot formatRoot = new FormatRoot(type);
            foreach (TreeProperty.Node child in formatRootNode.Children)
            {
                if (Nodes.IsFields(child))
                {
                    // isFormat true makes each field start as CreatedAs.Format. isCompat false
                    // means the field name comes from its "name" child rather than from the field
                    // node's value.
                    DeserializeFields(formatRoot, child, true, false);
                }
            }

            formatRoot.OnInitializeFinished();
            return formatRoot;
        }
        
        /// <summary>
        /// "group"ノードをデシリアライズします。
        /// </summary>
        /// <param name="parent"><see cref="StructuredGroup"/>の親ノード。</param>
        /// <param name="groupNode">"group"ノード。</param>
        /// <returns>デシリアライズされた<see cref="StructuredGroup"/>のインスタンス。</returns>
        private StructuredGroup DeserializeGroup(StructuredRoot parent, TreeProperty.Node groupNode)
        {
            // Parent is assigned at construction, before any child is read. Unrecognised children
            // of a group are skipped silently, unlike field children, which throw.
            StructuredGroup structuredGroup = new StructuredGroup(type)
                                                  {
                                                      Parent = parent,
                                                  };
            foreach (TreeProperty.Node child in groupNode.Children)
            {
                if (Nodes.IsName(child))
                {
                    structuredGroup.Name = child.Value;
                }
                else if (Nodes.IsOccurrence(child))
                {
                    // An unlimited marker sets IsUnlimited and leaves Occurrence untouched. Any
                    // other text goes to int.Parse, which throws FormatException for non-numeric
                    // text such as an empty string.
                    if (Occurrence.IsUnlimited(child.Value))
                    {
                        structuredGroup.IsUnlimited = true;
                    }
                    else
                    {
                        structuredGroup.Occurrence = int.Parse(child.Value);
                    }
                }
                else if (Nodes.IsRequired(child))
                {
                    // bool.Parse accepts "true" or "false" in any letter case, so the lower-case
                    // text written by SerializeGroup reads back. Other text throws
                    // FormatException.
                    structuredGroup.IsRequired = bool.Parse(child.Value);
                }
                else if (Nodes.IsRecords(child))
                {
                    // Records are read and added to this group in document order.
                    DeserializeRecords(structuredGroup, child);
                }
            }

            structuredGroup.OnInitializeFinished();

            return structuredGroup;
        }
        
        /// <summary>
        /// "records"ノードをデシリアライズします。
        /// </summary>
        /// <param name="parent"><see cref="StructuredRecord"/>の親<see cref="StructuredGroup"/>。</param>
        /// <param name="recordsNode">"records"ノード。</param>
        private void DeserializeRecords(IRecordContainer parent, TreeProperty.Node recordsNode)
        {
            // Every child is treated as a record without checking its name.
            foreach (TreeProperty.Node recordNode in recordsNode.Children)
            {
                // The record receives the container as Parent here and is then added to that same
                // container on the next line, so both links are set.
                StructuredRecord structuredRecord =DeserializeRecord(parent, recordNode);
                parent.Add(structuredRecord);
            }
        }

        /// <summary>
        /// "record"ノードをデシリアライズします。
        /// </summary>
        /// <param name="parent"><see cref="StructuredRecord"/>の親。<see cref="StructuredRoot"/>と<see cref="StructuredGroup"/>のいずれか。</param>
        /// <param name="recordNode">"record"ノード。</param>
        /// <returns>デシリアライズされた<see cref="StructuredRecord"/>。</returns>
        private StructuredRecord DeserializeRecord(IRecordContainer parent, TreeProperty.Node recordNode)
        {
            StructuredRecord structuredRecord = new StructuredRecord(type)
                                                    {
                                                        Parent = parent,
                                                    };
            foreach (TreeProperty.Node child in recordNode.Children)
            {
                if (Nodes.IsName(child))
                {
                    structuredRecord.Name = child.Value;
                }
                else if (Nodes.IsOccurrence(child))
                {
                    if (Occurrence.IsUnlimited(child.Value))
                    {
                        structuredRecord.IsUnlimited = true;
                    }
                    else
                    {
                        structuredRecord.Occurrence = int.Parse(child.Value);
                    }
                }
                else if (Nodes.IsRequired(child))
                {
                    structuredRecord.IsRequired = bool.Parse(child.Value);
                }
                else if (Nodes.IsFields(child))
                {
                    // isFormat false makes fields created under a record start as
                    // CreatedAs.Structured.
                    DeserializeFields(structuredRecord, child, false, false);
                }
            }

            structuredRecord.OnInitializeFinished();

            return structuredRecord;
        }

        /// <summary>
        /// "fields"ノードをデシリアライズします。
        /// </summary>
        /// <param name="parent"><see cref="StructuredField"/>の親。</param>
        /// <param name="fieldsNode">"fields"ノード。</param>
        /// <param name="isFormat">フォーマットかどうか。</param>
        /// <param name="isCompat">互換。</param>
        private void DeserializeFields(IFieldContainer parent, TreeProperty.Node fieldsNode, bool isFormat, bool isCompat)
        {
            // Every child is treated as a field without checking its name, and fields are added in
            // document order.
            foreach (TreeProperty.Node fieldNode in fieldsNode.Children)
            {
                StructuredField structuredField = DeserializeField(parent, fieldNode, isFormat, isCompat);
                parent.Add(structuredField);
            }
        }

        /// <summary>
        /// "field"ノードをデシリアライズします。
        /// </summary>
        /// <param name="parent"><seealso cref="StructuredField"/>の親。<see cref="StructuredRecord"/>と<see cref="StructuredRoot"/>のいずれか。</param>
        /// <param name="fieldNode">"field"ノード。</param>
        /// <param name="isFormat">フォーマットかどうか。</param>
        /// <param name="isCompat">互換。</param>
        /// <returns>デシリアライズされた<see cref="StructuredField"/>。</returns>
        private StructuredField DeserializeField(IFieldContainer parent, TreeProperty.Node fieldNode, bool isFormat, bool isCompat)
        {
            StructuredField structuredField = new StructuredField(type)
                                                  {
                                                      Parent = parent
                                                  };

            // Both callers in this class pass false, so field names come from the "name" child
            // handled by SetupField.
            if (isCompat)
            {
                structuredField.Name = fieldNode.Value;
            }

            // This is only a starting value. A "fixed_attr" child read in the loop below
            // overwrites it, so a stored fixed_attr always wins over the isFormat flag.
            structuredField.CreatedAs = isFormat ? CreatedAs.Format : CreatedAs.Structured;

            // Children are applied in order, so a later node with the same meaning overwrites an
            // earlier one. An unknown child name makes SetupField throw, which aborts the whole
            // Deserialize call.
            foreach (TreeProperty.Node child in fieldNode.Children)
            {
                SetupField(structuredField, child);
            }
            
            structuredField.OnInitializeFinished();

            return structuredField;
        }

        /// <summary><see cref="StructuredField"/>を設定します。</summary>
        /// <param name="field"><see cref="StructuredField"/>。</param>
        /// <param name="node">ツリーノードのプロパティ。</param>
        private static void SetupField(StructuredField field, TreeProperty.Node node)
        {
            // The switch can use the Nodes strings as case labels because they are const. Matching
            // is exact and case-sensitive.
            string name = node.Name;

            switch (name)
            {
                case Nodes.Name:
                    field.Name = node.Value;
                    break;
                case Nodes.Type:
                    // The type node's own value is the data type, and its children carry
                    // type-specific options. Because the same options may also appear as flat
                    // siblings, whichever node comes later wins. In output written by
                    // SerializeField, type precedes the flat FixedLength attributes, so for
                    // example a null Tag nested under type is overwritten by the empty string from
                    // the flat tag node.
                    field.DataType = DataType.FromValue(node.Value);
                    SetTypeOption(field, node);
                    break;
                case Nodes.Length:
                    field.Length = int.Parse(node.Value);
                    break;
                case Nodes.StartPoint:
                    field.StartPoint = int.Parse(node.Value);
                    break;
                case Nodes.Required:
                    field.IsRequired = bool.Parse(node.Value);
                    break;
                case Nodes.PaddingMode:
                    // The stored text is read with PaddingMode.FromDisplayString, while
                    // SerializeField writes field.PaddingMode.Value.
                    field.PaddingMode = PaddingMode.FromDisplayString(node.Value);
                    break;
                case Nodes.Padding:
                    // The stored value is passed through Padding.ToDisplayString before it is
                    // stored. SerializeField writes it back through Padding.ToValue.
                    field.Padding = Padding.ToDisplayString(node.Value);
                    break;
                case Nodes.Justification:
                    field.Justification = Justification.FromValue(node.Value);
                    break;
                case Nodes.Path:
                    field.Path = node.Value;
                    break;
                case Nodes.LinkId:
                    field.LinkId = node.Value;
                    break;
                case Nodes.Tag:
                    field.Tag = node.Value;
                    break;
                case Nodes.DateFormat:
                // Both the snake_case and the camelCase spelling are accepted here and in the
                // option readers below. Serialize only writes the snake_case names.
                case Nodes.CompatDateFormat:
                    field.DateFormat = node.Value;
                    break;
                case Nodes.Scale:
                    field.Scale = int.Parse(node.Value);
                    break;
                case Nodes.SignType:
                case Nodes.CompatSignType:
                    field.SignType = SignType.FromValue(node.Value);
                    break;
                case Nodes.ZoneNibble:
                case Nodes.CompatZoneNibble:
                    field.ZoneNibble = node.Value;
                    break;
                case Nodes.PlusNibble:
                case Nodes.CompatPlusZoneNibble:
                    field.PlusNibble = node.Value;
                    break;
                case Nodes.MinusNibble:
                case Nodes.CompatMinusZoneNibble:
                    field.MinusNibble = node.Value;
                    break;
                case Nodes.FixedAttr:
                    // The number is cast straight to the enum, so any integer is accepted without
                    // a range check. The text must still parse as an int.
                    field.CreatedAs = (CreatedAs)int.Parse(node.Value);
                    break;
                case Nodes.Charset:
                    field.Charset = node.Value;
                    break;
                default:
                    // Unlike group and record readers, which skip unknown children, a field child
                    // with an unrecognised name throws ArgumentException.
                    throw new ArgumentException(string.Format("unknown node: {0}", node.Name));
            }
        }

        /// <summary>
        /// タイプのオプションを設定します。
        /// </summary>
        /// <param name="field"><see cref="StructuredField"/></param>
        /// <param name="typeNode">typeノード</param>
        private static void SetTypeOption(StructuredField field, TreeProperty.Node typeNode)
        {
            // The guard handles both a missing and an empty child array. The data type is derived
            // again from the node value, exactly as in SetupField.
            if ((typeNode.Children != null) && (typeNode.Children.Length > 0))
            {
                DataType dataType = DataType.FromValue(typeNode.Value);
                // Only Date, Tag, ZoneDecimal and PackedDecimal have options here. Children under
                // any other data type are ignored.
                if (DataType.Date == dataType)
                {
                    SetDateOption(field, typeNode.Children);
                }
                else if (DataType.Tag == dataType)
                {
                    SetTagOption(field, typeNode.Children);
                }
                else if (DataType.ZoneDecimal == dataType)
                {
                    SetZoneDecimalOption(field, typeNode.Children);
                }
                else if (DataType.PackedDecimal == dataType)
                {
                    SetPackDecimalOption(field, typeNode.Children);
                }
            }
        }

        /// <summary>
        /// 日付のオプションを設定します。
        /// </summary>
        /// <param name="field"><see cref="StructuredField"/></param>
        /// <param name="optionNodes">タイプオプションノード</param>
        private static void SetDateOption(StructuredField field, TreeProperty.Node[] optionNodes)
        {
            foreach (TreeProperty.Node optionNode in optionNodes)
            {
                // Either spelling is accepted, and if both appear, the last one read wins.
                if ((Nodes.DateFormat == optionNode.Name) || (Nodes.CompatDateFormat == optionNode.Name))
                {
                    field.DateFormat = optionNode.Value;
                }
            }
        }

        /// <summary>
        /// TAGのオプションを設定します。
        /// </summary>
        /// <param name="field"><see cref="StructuredField"/></param>
        /// <param name="optionNodes">タイプオプションノード</param>
        private static void SetTagOption(StructuredField field, TreeProperty.Node[] optionNodes)
        {
            // Only "tag" children are read, and other option names are ignored.
            foreach (TreeProperty.Node optionNode in optionNodes)
            {
                if (Nodes.Tag == optionNode.Name)
                {
                    field.Tag = optionNode.Value;
                }
            }
        }

        /// <summary>
        /// ゾーン10進項目のオプションを設定します。
        /// </summary>
        /// <param name="field"><see cref="StructuredField"/></param>
        /// <param name="optionNodes">タイプオプションノード</param>
        private static void SetZoneDecimalOption(StructuredField field, TreeProperty.Node[] optionNodes)
        {
            foreach (TreeProperty.Node optionNode in optionNodes)
            {
                // There is no default branch, so unrecognised option names are ignored here rather
                // than throwing as in SetupField.
                switch (optionNode.Name)
                {
                    case Nodes.ZoneNibble:
                    case Nodes.CompatZoneNibble:
                        field.ZoneNibble = optionNode.Value;
                        break;
                    case Nodes.SignType:
                    case Nodes.CompatSignType:
                        field.SignType = SignType.FromValue(optionNode.Value);
                        break;
                    case Nodes.Scale:
                        field.Scale = int.Parse(optionNode.Value);
                        break;
                    case Nodes.PlusNibble:
                    case Nodes.CompatPlusZoneNibble:
                        field.PlusNibble = optionNode.Value;
                        break;
                    case Nodes.MinusNibble:
                    case Nodes.CompatMinusZoneNibble:
                        field.MinusNibble = optionNode.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// パック10進項目のオプションを設定します。
        /// </summary>
        /// <param name="field"><see cref="StructuredField"/></param>
        /// <param name="optionNodes">タイプオプションノード</param>
        private static void SetPackDecimalOption(StructuredField field, TreeProperty.Node[] optionNodes)
        {
            foreach (TreeProperty.Node optionNode in optionNodes)
            {
                // Unlike the zone decimal reader, this one does not read a zone nibble. A flat
                // zone_nibble sibling of the type node is still applied by SetupField.
                switch (optionNode.Name)
                {
                    case Nodes.SignType:
                    case Nodes.CompatSignType:
                        field.SignType = SignType.FromValue(optionNode.Value);
                        break;
                    case Nodes.Scale:
                        field.Scale = int.Parse(optionNode.Value);
                        break;
                    case Nodes.PlusNibble:
                    case Nodes.CompatPlusZoneNibble:
                        field.PlusNibble = optionNode.Value;
                        break;
                    case Nodes.MinusNibble:
                    case Nodes.CompatMinusZoneNibble:
                        field.MinusNibble = optionNode.Value;
                        break;
                }
            }
        }
        #endregion デシリアライズ
        
        #region シリアライズ
        /// <summary>
        /// <see cref="StructuredRoot"/>と<see cref="FormatRoot"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="structuredRoot">シリアライズ対象。構造テキスト。</param>
        /// <param name="formatRoot">シリアライズ対象。フォーマット。</param>
        /// <returns>シリアライズの結果。</returns>
        public TreeProperty Serialize(StructuredRoot structuredRoot, FormatRoot formatRoot)
        {
            // The input node is added before the output node. Deserialize dispatches by name, so
            // this order is not needed for reading back.
            TreeProperty.Node structuredRootNode = SerializeStructuredRoot(structuredRoot);
            TreeProperty.Node formatRootNode = SerializeFormatRoot(formatRoot);
            
            // The root's value "2" equals the number of children added below.
            TreeProperty.Node root = new TreeProperty.Node(Nodes.Root,"2");
            root.AddChild(structuredRootNode);
            root.AddChild(formatRootNode);

            // The tree property name is a fixed string, and the model is carried entirely in the
            // root node.
            return new TreeProperty("STRUCTUREDTEXT_TREE", root);
        }

        /// <summary>
        /// <see cref="StructuredRoot"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="structuredRoot">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeStructuredRoot(StructuredRoot structuredRoot)
        {
            // Children are collected first because the input node's value is their count, and that
            // count has to be passed to the node's constructor. Children that are neither groups
            // nor records are skipped and not counted.
            List<TreeProperty.Node> grandchildNodes = new List<TreeProperty.Node>();
            
            foreach (ITreeNode child in structuredRoot.Children)
            {
                if (child is StructuredGroup)
                {
                    grandchildNodes.Add(SerializeGroup((StructuredGroup) child));
                }
                else if (child is StructuredRecord)
                {
                    grandchildNodes.Add(SerializeRecord((StructuredRecord) child));
                }
            }

            // For example, a root with one group and two records produces an input node with the
            // value "3" and three children in the same order.
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Input, grandchildNodes.Count.ToString());
            foreach (TreeProperty.Node grandchildNode in grandchildNodes)
            {
                node.AddChild(grandchildNode);
            }

            return node;
        }

        /// <summary>
        /// <see cref="FormatRoot"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="formatRoot">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeFormatRoot(FormatRoot formatRoot)
        {
            // The format root's children are taken as fields. The output node's value is the field
            // count, so with zero fields it gets "0" while the inner fields node gets an empty
            // string.
            StructuredField[] fields = ArrayUtil.Cast<ITreeNode, StructuredField>(formatRoot.Children);
            TreeProperty.Node fieldsNode = SerializeFields(fields);
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Output, fields.Length.ToString());
            node.AddChild(fieldsNode);

            return node;
        }

        /// <summary>
        /// <see cref="StructuredGroup"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="group">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeGroup(StructuredGroup group)
        {
            // Group and record nodes always carry the value "1". The children written are name,
            // occurrence, required, records and path, in that order.
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Group, "1");
            node.AddChild(new TreeProperty.Node(Nodes.Name, group.Name));
            // When IsUnlimited is set, the unlimited key is written and the numeric Occurrence is
            // ignored. For example, IsUnlimited false with Occurrence 3 writes "3".
            string occurrence = group.IsUnlimited ? Occurrence.Unlimited.Key : group.Occurrence.ToString();
            node.AddChild(new TreeProperty.Node(Nodes.Occurrence, occurrence));
            // The boolean is lower-cased to "true" or "false". bool.Parse accepts it when read
            // back.
            node.AddChild(new TreeProperty.Node(Nodes.Required, group.IsRequired.ToString().ToLower()));
            node.AddChild(SerializeRecords(ArrayUtil.Cast<ITreeNode, StructuredRecord>(group.Children)));
            node.AddChild(new TreeProperty.Node(Nodes.Path, group.Path));
            return node;
        }

        /// <summary>
        /// <see cref="StructuredRecord"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="records">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeRecords(StructuredRecord[] records)
        {
            // A non-empty list gets its count as the value. An empty list gives a childless node
            // whose value is an empty string, and reading that node back adds no records.
            if (records.Length > 0)
            {
                TreeProperty.Node node = new TreeProperty.Node(Nodes.Records, records.Length.ToString());
                foreach (StructuredRecord record in records)
                {
                    node.AddChild(SerializeRecord(record));
                }
                return node;
            }
            else
            {
                return new TreeProperty.Node(Nodes.Records, string.Empty);
            }
        }

        /// <summary>
        /// <see cref="StructuredRecord"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="record">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeRecord(StructuredRecord record)
        {
            // The layout matches SerializeGroup, with a fields node in place of records.
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Record, "1");
            node.AddChild(new TreeProperty.Node(Nodes.Name, record.Name));
            string occurrence = record.IsUnlimited ? Occurrence.Unlimited.Key : record.Occurrence.ToString();
            node.AddChild(new TreeProperty.Node(Nodes.Occurrence, occurrence));
            node.AddChild(new TreeProperty.Node(Nodes.Required, record.IsRequired.ToString().ToLower()));
            node.AddChild(SerializeFields(ArrayUtil.Cast<ITreeNode, StructuredField>(record.Children)));
            node.AddChild(new TreeProperty.Node(Nodes.Path, record.Path));
            return node;
        }

        /// <summary>
        /// <see cref="StructuredField"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="fields">シリアライズ対象。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeFields(StructuredField[] fields)
        {
            // For three fields, the fields node gets the value "3" and its children get the values
            // "0", "1" and "2". DeserializeField ignores those index values unless isCompat is
            // true.
            if (fields.Length > 0)
            {
                TreeProperty.Node node = new TreeProperty.Node(Nodes.Fields, fields.Length.ToString());
                int index = 0;
                foreach (StructuredField field in fields)
                {
                    node.AddChild(SerializeField(field, index));
                    index++;
                }
                return node;
            }
            else
            {
                return new TreeProperty.Node(Nodes.Fields, string.Empty);
            }
        }

        /// <summary>
        /// <see cref="StructuredField"/>を<see cref="TreeProperty.Node" />にシリアライズします。
        /// </summary>
        /// <param name="field">シリアライズ対象。</param>
        /// <param name="index">シリアライズ中の<see cref="StructuredField"/>のインデックス。</param>
        /// <returns>シリアライズの結果。</returns>
        private TreeProperty.Node SerializeField(StructuredField field, int index)
        {
            // The field node's value is its zero-based position within its parent.
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Field, index.ToString());

            node.AddChild(new TreeProperty.Node(Nodes.Name, field.Name));
            // The type node, with its nested options, is written before the flat attributes. That
            // order lets the flat values overwrite the nested ones when the field is read back.
            node.AddChild(SerializeDataType(field));

            // FixedLength writes the full attribute set. VariableLength writes only tag and date
            // format. Any other type throws, which aborts the whole Serialize call.
            switch (type)
            {
                case StructuredTextType.FixedLength:
                    // TrimToEmpty replaces null with an empty string for these optional strings.
                    // Name and Path are written as they are.
                    node.AddChild(new TreeProperty.Node(Nodes.Tag, TrimToEmpty(field.Tag)));
                    node.AddChild(new TreeProperty.Node(Nodes.DateFormat, TrimToEmpty(field.DateFormat)));
                    node.AddChild(new TreeProperty.Node(Nodes.Charset, TrimToEmpty(field.Charset)));
                    node.AddChild(new TreeProperty.Node(Nodes.Length, field.Length.ToString()));
                    node.AddChild(new TreeProperty.Node(Nodes.StartPoint, field.StartPoint.ToString()));
                    node.AddChild(new TreeProperty.Node(Nodes.Justification, field.Justification.Value));

                    //New StructuredText
                    node.AddChild(new TreeProperty.Node(Nodes.PaddingMode, field.PaddingMode.Value));
                    // Padding is converted with Padding.ToValue before the null check.
                    // DeserializeField converts it back through Padding.ToDisplayString.
                    node.AddChild(new TreeProperty.Node(Nodes.Padding, TrimToEmpty(Padding.ToValue(field.Padding))));
                    node.AddChild(new TreeProperty.Node(Nodes.Scale, field.Scale.ToString()));
                    node.AddChild(new TreeProperty.Node(Nodes.ZoneNibble, TrimToEmpty(field.ZoneNibble)));
                    node.AddChild(new TreeProperty.Node(Nodes.SignType, field.SignType.Value));
                    node.AddChild(new TreeProperty.Node(Nodes.PlusNibble, TrimToEmpty(field.PlusNibble)));
                    node.AddChild(new TreeProperty.Node(Nodes.MinusNibble, TrimToEmpty(field.MinusNibble)));
                    break;

                case StructuredTextType.VariableLength:
                    node.AddChild(new TreeProperty.Node(Nodes.Tag, TrimToEmpty(field.Tag)));
                    node.AddChild(new TreeProperty.Node(Nodes.DateFormat, TrimToEmpty(field.DateFormat)));
                    break;

                default:
                    throw new ArgumentException(string.Format("Unknown StructuredTextType: {0}", type));
            }

            node.AddChild(new TreeProperty.Node(Nodes.Path, field.Path));
            // CreatedAs is written as its integer value, which the fixed_attr case in SetupField
            // casts back to the enum.
            node.AddChild(new TreeProperty.Node(Nodes.FixedAttr, ((int)field.CreatedAs).ToString()));

            // link_id is written only for fields in the format tree or fields whose CreatedAs is
            // not zero. When reading, SetupField accepts link_id whenever it appears.
            if ((TreeType.Format == field.TreeType) || ((int) field.CreatedAs != 0))
            {
                node.AddChild(new TreeProperty.Node(Nodes.LinkId, field.LinkId));
            }

            return node;
        }
        
        /// <summary>
        /// Writes the type node with the data type as its value and nests only the options of that
        /// type: a tag, a date format, or the sign, scale and nibble settings. Zone decimal
        /// includes the zone nibble and packed decimal does not. These values are not passed
        /// through TrimToEmpty.
        /// </summary>
        private TreeProperty.Node SerializeDataType(StructuredField field)
        {
            DataType dataType = field.DataType;
            TreeProperty.Node node = new TreeProperty.Node(Nodes.Type, dataType.Value);
            if (dataType == DataType.Tag)
            {
                node.AddChild(new TreeProperty.Node(Nodes.Tag, field.Tag));
            }
            else if (dataType == DataType.Date)
            {
                node.AddChild(new TreeProperty.Node(Nodes.DateFormat, field.DateFormat));
            }
            else if (dataType == DataType.ZoneDecimal)
            {
                node.AddChild(new TreeProperty.Node(Nodes.SignType, field.SignType.Value));
                node.AddChild(new TreeProperty.Node(Nodes.Scale, field.Scale.ToString()));
                node.AddChild(new TreeProperty.Node(Nodes.ZoneNibble, field.ZoneNibble));
                node.AddChild(new TreeProperty.Node(Nodes.PlusNibble, field.PlusNibble));
                node.AddChild(new TreeProperty.Node(Nodes.MinusNibble, field.MinusNibble));
            }
            else if (dataType == DataType.PackedDecimal)
            {
                node.AddChild(new TreeProperty.Node(Nodes.SignType, field.SignType.Value));
                node.AddChild(new TreeProperty.Node(Nodes.Scale, field.Scale.ToString()));
                node.AddChild(new TreeProperty.Node(Nodes.PlusNibble, field.PlusNibble));
                node.AddChild(new TreeProperty.Node(Nodes.MinusNibble, field.MinusNibble));
            }
            return node;
        }
        
        /// <summary>
        /// nullを空文字に変換する。
        /// </summary>
        /// <param name="value">nullまたは値。</param>
        /// <returns>nullの場合は、空文字。それ以外は値自身。</returns>
        private static string TrimToEmpty(string value)
        {
            // Returns a non-null value unchanged, including any whitespace. Only null is replaced
            // by an empty string.
            return null == value ? string.Empty : value;
        }
        #endregion シリアライズ

        #region ClassDefinition
        /// <summary>
        /// 構造テキスト定義編集WizardのModel。
        /// <para>
        /// 構造テキストで用いる構造が木構造のため、便宜上Treeのrootに相当するNodeプロパティを設けています。
        /// </para>
        /// </summary>
        /// <seealso cref="StructuredRoot"/>
        /// <seealso cref="FormatRoot"/>
        /// <seealso cref="StructuredGroup"/>
        /// <seealso cref="StructuredRecord" />
        /// <seealso cref="StructuredField" />
        public class WizardModel
        {
            /// <summary>構造テキスト定義。</summary>
            public ITreeNode[] StructuredNodes { get; set; }
            
            /// <summary>フォーマット定義。</summary>
            public ITreeNode[] FormatNodes { get; set; }
        }
        #endregion
    }
}
