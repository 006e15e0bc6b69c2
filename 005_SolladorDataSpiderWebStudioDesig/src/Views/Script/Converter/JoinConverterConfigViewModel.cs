/*
 * A view model for the join converter's settings dialog: it reads the component model's input
 * flows, join type, join-key list and output-source list into editable collections, and writes
 * them back in Apply. Choosing a left or right input looks the component up by name, reloads that
 * side's column list and re-points every key and output setting on that side at the reloaded list.
 * Key pairs are stored as "left/right" strings, and output entries as "SOURCE:index", where a
 * JOIN_KEY entry carries a "left/right" pair as its index. The constructor restores state at once,
 * selecting inputs before building the settings, so column lookups run against lists that are
 * already loaded.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using StringListField = Sollador.DataSpider.Framework.DataObjects.StringListField;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public class JoinConverterConfigViewModel : ConverterConfigViewModel
    {
        /// <summary>
        /// A typed reference to the join model. ConfigureViewModel reads from it and Apply writes
        /// to it.
        /// </summary>
        private readonly JoinConverterModel componentModel;

        /// <summary>
        /// Columns of the selected left input. The same instance goes to every left-side
        /// SourcedSetting through SetSource and to the Create methods, so refilling it affects all
        /// of them.
        /// </summary>
        private readonly ObservableSettingCollection<ColumnInfo> inputLeftColumns =
            new ObservableSettingCollection<ColumnInfo>();

        private readonly ObservableSettingCollection<ColumnInfo> inputRightColumns =
            new ObservableSettingCollection<ColumnInfo>();

        /// <summary>
        /// Starts at the no-input marker, so the first real input name assigned counts as a change
        /// and loads that side's columns.
        /// </summary>
        private string inputDataLeftSelectedItem = ComponentModel.NoInputDataString;

        private string inputDataRightSelectedItem = ComponentModel.NoInputDataString;

        private string joinType;

        private readonly ObservableSettingCollection<KeySetting> keySettings = new ObservableSettingCollection<KeySetting>();

        private readonly ObservableSettingCollection<OutputSetting> outputSettings = new ObservableSettingCollection<OutputSetting>();

        public JoinConverterConfigViewModel(DesignerContext designerContext, JoinConverterModel componentModel)
            : base(designerContext, componentModel)
        {
            this.componentModel = componentModel;
            ConfigureViewModel();
        }

        public string InputDataLeftSelectedItem
        {
            get
            {
                return inputDataLeftSelectedItem;
            }
            set
            {
                var oldValue = inputDataLeftSelectedItem;
                inputDataLeftSelectedItem = value;
                // Columns are reloaded and settings re-pointed only when the name actually
                // changes, but the change notification is raised even when the same name is
                // assigned again.
                if (oldValue != inputDataLeftSelectedItem)
                {
                    var inputComponent = componentModel.Script.GetComponentByName(inputDataLeftSelectedItem);
                    ResetInputColumnInfos(inputLeftColumns, inputComponent);
                    UpdateLeftSettingSources();
                }
                NotifyPropertyChanged("InputDataLeftSelectedItem");
            }
        }

        public string InputDataRightSelectedItem
        {
            get
            {
                return inputDataRightSelectedItem;
            }
            set
            {
                var oldValue = inputDataRightSelectedItem;
                inputDataRightSelectedItem = value;
                if (oldValue != inputDataRightSelectedItem)
                {
                    var inputComponent = componentModel.Script.GetComponentByName(inputDataRightSelectedItem);
                    ResetInputColumnInfos(inputRightColumns, inputComponent);
                    UpdateRightSettingSources();
                }
                NotifyPropertyChanged("InputDataRightSelectedItem");
            }
        }

        /// <summary>
        /// Re-points every left-side reference at inputLeftColumns and raises display-name
        /// notifications. The names can change even though the setting objects stay the same.
        /// </summary>
        private void UpdateLeftSettingSources()
        {
            foreach (var keySetting in keySettings)
            {
                keySetting.LeftSetting.SetSource(inputLeftColumns);
                keySetting.RaisePropertyChanged("LeftSettingDisplayName");
            }
            // An output entry's KeySetting is a separate object created in CreateOutputSettings,
            // not one of the keySettings entries. It therefore needs its own update here.
            foreach (var outputSetting in outputSettings)
            {
                // A source string matches at most one of the two checks. Output settings marked
                // RIGHT are left alone here.
                if ("JOIN_KEY".Equals(outputSetting.SourceOfOutput)
                    && outputSetting.SettingSource is KeySetting)
                {
                    ((KeySetting)outputSetting.SettingSource).LeftSetting.SetSource(inputLeftColumns);
                }
                if ("LEFT".Equals(outputSetting.SourceOfOutput)
                    && outputSetting.SettingSource is SourcedSetting)
                {
                    ((SourcedSetting)outputSetting.SettingSource).SetSource(inputLeftColumns);
                }
                outputSetting.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Mirrors UpdateLeftSettingSources for the right input, touching only right-side
        /// references and RIGHT output entries.
        /// </summary>
        private void UpdateRightSettingSources()
        {
            foreach (var keySetting in keySettings)
            {
                keySetting.RightSetting.SetSource(inputRightColumns);
                keySetting.RaisePropertyChanged("RightSettingDisplayName");
            }
            foreach (var outputSetting in outputSettings)
            {
                if ("JOIN_KEY".Equals(outputSetting.SourceOfOutput)
                    && outputSetting.SettingSource is KeySetting)
                {
                    ((KeySetting)outputSetting.SettingSource).RightSetting.SetSource(inputRightColumns);
                }
                if ("RIGHT".Equals(outputSetting.SourceOfOutput)
                    && outputSetting.SettingSource is SourcedSetting)
                {
                    ((SourcedSetting)outputSetting.SettingSource).SetSource(inputRightColumns);
                }
                outputSetting.RaisePropertyChanged("DisplayName");
            }
        }

        public ObservableCollection<ColumnInfo> InputLeftColumns
        {
            get
            {
                return inputLeftColumns;
            }
        }

        public ObservableCollection<ColumnInfo> InputRightColumns
        {
            get
            {
                return inputRightColumns;
            }
        }

        public string JoinType
        {
            get
            {
                return joinType;
            }
            set
            {
                joinType = value;
                NotifyPropertyChanged("JoinType");
            }
        }

        public ObservableCollection<KeySetting> KeySettings
        {
            get
            {
                return keySettings;
            }
        }

        /// <summary>
        /// Both sides start as empty SourcedSettings. KeySetting.DisplayName and GetStringValue
        /// dereference both sides without a null check, so both must be present.
        /// </summary>
        public void AddKeySetting()
        {
            keySettings.Add(new KeySetting
            {
                LeftSetting = new SourcedSetting(),
                RightSetting = new SourcedSetting()
            });
        }

        /// <summary>
        /// Removal is delegated to the ObservableSettingCollection overload that takes a collection
        /// of settings.
        /// </summary>
        public void DeleteKeySettings(ICollection<KeySetting> settings)
        {
            keySettings.Remove(settings);
        }

        public ObservableCollection<OutputSetting> OutputSettings
        {
            get
            {
                return outputSettings;
            }
        }

        public void AddOutputSetting()
        {
            outputSettings.Add(new OutputSetting());
        }

        public void DeleteOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.Remove(settings);
        }

        /// <summary>
        /// Reordering matters because Apply serializes the output settings in collection order.
        /// </summary>
        public void MoveUpOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.MoveUp(settings);
        }

        public void MoveDownOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.MoveDown(settings);
        }

        /// <summary>
        /// Parses each "left/right" entry into a KeySetting and resolves both indexes against the
        /// given column lists. For example, "3/5" yields a left SourceIndex of "3" looked up in
        /// leftColumns and a right SourceIndex of "5" looked up in rightColumns.
        /// </summary>
        public static IEnumerable<KeySetting> CreateKeySettings(ListField<string> field, IList<ColumnInfo> leftColumns, IList<ColumnInfo> rightColumns)
        {
            List<KeySetting> settings = new List<KeySetting>();
            for (int i = 0, n = field.Count; i < n; i++)
            {
                string str = field[i];
                // Every entry must contain at least one '/'. Without one, values[1] is out of
                // range and an exception is thrown. Anything after a second '/' is ignored.
                string[] values = str.Split('/');
                string leftSorceIndex = values[0];
                string rightSorceIndex = values[1];
                KeySetting setting = new KeySetting
                {
                    LeftSetting = new SourcedSetting
                    {
                        SourceIndex = leftSorceIndex,
                        Source = GetColumnInfo(leftColumns, leftSorceIndex)
                    },
                    RightSetting = new SourcedSetting
                    {
                        SourceIndex = rightSorceIndex,
                        Source = GetColumnInfo(rightColumns, rightSorceIndex)
                    }
                };
                settings.Add(setting);
            }
            return settings;
        }

        /// <summary>
        /// Parses each "SOURCE:index" entry. "JOIN_KEY:1/4" becomes a KeySetting pair, "LEFT:2"
        /// becomes a SourcedSetting resolved against the left columns, and any other non-empty
        /// source, such as "RIGHT:2", is resolved against the right columns.
        /// </summary>
        public static IEnumerable<OutputSetting> CreateOutputSettings(ListField<string> field, IList<ColumnInfo> leftColumns, IList<ColumnInfo> rightColumns)
        {
            List<OutputSetting> settings = new List<OutputSetting>();
            for (int i = 0, n = field.Count; i < n; i++)
            {
                string str = field[i];
                // Every entry needs a ':' or values[1] throws. Only the first two parts are used,
                // so "LEFT:2:x" reads index "2".
                string[] values = str.Split(':');
                string sourceOfOutput = values[0];
                string sourceIndex = values[1];
                OutputSetting setting = new OutputSetting { SourceOfOutput = sourceOfOutput };
                if ("JOIN_KEY".Equals(sourceOfOutput))
                {
                    var keySorceIndex = sourceIndex.Split('/');
                    // A JOIN_KEY index without exactly one '/' leaves SettingSource null. An empty
                    // source such as ":" also leaves it null.
                    if (keySorceIndex.Length == 2)
                    {
                        var leftSorceIndex = keySorceIndex[0];
                        var rightSorceIndex = keySorceIndex[1];
                        setting.SettingSource = new KeySetting
                        {
                            LeftSetting = new SourcedSetting
                            {
                                SourceIndex = leftSorceIndex,
                                Source = GetColumnInfo(leftColumns, leftSorceIndex)
                            },
                            RightSetting = new SourcedSetting
                            {
                                SourceIndex = rightSorceIndex,
                                Source = GetColumnInfo(rightColumns, rightSorceIndex)
                            }
                        };
                    }
                }
                else if (!string.IsNullOrEmpty(sourceOfOutput))
                {
                    // Any source other than "LEFT" falls through to the right columns, not only
                    // "RIGHT".
                    var colums = ("LEFT".Equals(sourceOfOutput))
                        ? leftColumns
                        : rightColumns;
                    setting.SettingSource = new SourcedSetting
                    {
                        SourceIndex = sourceIndex,
                        Source = GetColumnInfo(colums, sourceIndex)
                    };
                }
                settings.Add(setting);
            }
            return settings;
        }

        /// <summary>
        /// Called once from the constructor. The order matters: the input selections fill
        /// inputLeftColumns and inputRightColumns, and only then are key and output settings built
        /// against those lists.
        /// </summary>
        private void ConfigureViewModel()
        {
            //入力データの一覧を復元する
            var inputDataFlowLeft = componentModel.InputDataFlows.FirstOrDefault(flow => flow.ToName == "input_data_left");
            // If no flow reaches that input, or the flow has no source name, the selection stays
            // at the no-input marker and that side's column list is not loaded.
            if (inputDataFlowLeft != null)
            {
                var sourceName = GetSourceName(inputDataFlowLeft);
                if (!string.IsNullOrEmpty(sourceName))
                {
                    InputDataLeftSelectedItem = sourceName;
                }
            }
            //入力データの一覧を復元する
            var inputDataFlowRight = componentModel.InputDataFlows.FirstOrDefault(flow => flow.ToName == "input_data_right");
            if (inputDataFlowRight != null)
            {
                var sourceName = GetSourceName(inputDataFlowRight);
                if (!string.IsNullOrEmpty(sourceName))
                {
                    InputDataRightSelectedItem = sourceName;
                }
            }

            JoinType = componentModel.JoinType;

            //JOINキーの一覧を復元する・キー条件
            var keyJoinKeys = ((StringListField)componentModel.Fields[JoinConverterModel.KeyJoinKeys]);
            IEnumerable<KeySetting> sources = CreateKeySettings(keyJoinKeys, inputLeftColumns, inputRightColumns);
            // Replaces the collection contents in one step with the parsed settings, in stored
            // order.
            keySettings.ReInitialize(sources);

            // ManualOutputSetup comes from the base view model and is restored before the output
            // list.
            ManualOutputSetup = componentModel.ManualOutputSetup;
            //出力設定項目を復元する
            var keyOutputSources = ((StringListField)componentModel.Fields[ConverterComponentModel.KeyOutputSources]);
            var outputs = CreateOutputSettings(keyOutputSources, inputLeftColumns, inputRightColumns);
            outputSettings.ReInitialize(outputs);
        }

        /// <summary>
        /// 結合条件のデフォルト設定
        /// </summary>
        public void SetDefaultValues()
        {
            JoinType = "INNER";
        }

        /// <summary>
        /// Writes the dialog state back to the model. Lists are assigned only when
        /// ConverterUtil.IsDifferentAttributes reports a difference, so unchanged lists leave the
        /// model's properties untouched, while the inputs, JoinType and ManualOutputSetup are
        /// always assigned.
        /// </summary>
        public override void Apply()
        {
            //入力データ
            componentModel.LeftInput = SelectedItemToInputDataString(InputDataLeftSelectedItem);
            var leftColumnNames = new List<string>();
            var leftColumnTypes = new List<string>();
            // Names and types are collected in the same pass, so index i of each list describes
            // the same column.
            foreach (var inputColumn in InputLeftColumns)
            {
                leftColumnNames.Add(inputColumn.Name);
                leftColumnTypes.Add(inputColumn.Type);
            }
            if (ConverterUtil.IsDifferentAttributes(leftColumnNames, componentModel.LeftColumnNames))
            {
                componentModel.LeftColumnNames = leftColumnNames;
            }
            if (ConverterUtil.IsDifferentAttributes(leftColumnTypes, componentModel.LeftColumnTypes))
            {
                componentModel.LeftColumnTypes = leftColumnTypes;
            }

            componentModel.RightInput = SelectedItemToInputDataString(InputDataRightSelectedItem);
            var rightColumnNames = new List<string>();
            var rightColumnTypes = new List<string>();
            foreach (var inputColumn in InputRightColumns)
            {
                rightColumnNames.Add(inputColumn.Name);
                rightColumnTypes.Add(inputColumn.Type);
            }
            if (ConverterUtil.IsDifferentAttributes(rightColumnNames, componentModel.RightColumnNames))
            {
                componentModel.RightColumnNames = rightColumnNames;
            }
            if (ConverterUtil.IsDifferentAttributes(rightColumnTypes, componentModel.RightColumnTypes))
            {
                componentModel.RightColumnTypes = rightColumnTypes;
            }

            componentModel.JoinType = JoinType;

            // Serializes each key pair back to "left/right", the format CreateKeySettings parses.
            var keyJoinKeys = keySettings.Select(keySetting => keySetting.GetStringValue()).ToList();
            if (ConverterUtil.IsDifferentAttributes(keyJoinKeys, componentModel.JoinKeys))
            {
                componentModel.JoinKeys = keyJoinKeys;
            }

            componentModel.ManualOutputSetup = ManualOutputSetup;
            // Serializes outputs to "SOURCE:index" in current collection order, the format
            // CreateOutputSettings parses.
            var keyOutputSources = outputSettings.Select(outputSetting => outputSetting.GetStringValue()).ToList();
            if (ConverterUtil.IsDifferentAttributes(keyOutputSources, componentModel.OutputSources))
            {
                componentModel.OutputSources = keyOutputSources;
            }
        }

        #region " Internal Classes "

        /// <summary>
        /// One join-key pair: a left-input column reference and a right-input column reference,
        /// each a SourcedSetting carrying an index and its resolved ColumnInfo.
        /// </summary>
        public class KeySetting : NotifyObject, ISetting
        {
            private SourcedSetting leftSetting;

            private SourcedSetting rightSetting;

            public SourcedSetting LeftSetting
            {
                get
                {
                    return leftSetting;
                }
                // Replacing the side also changes the derived display name, so both notifications
                // are raised.
                set
                {
                    leftSetting = value;
                    RaisePropertyChanged("LeftSetting");
                    RaisePropertyChanged("LeftSettingDisplayName");
                }
            }

            /// <summary>
            /// Null-safe: returns null when no left setting is assigned.
            /// </summary>
            public string LeftSettingDisplayName
            {
                get
                {
                    if (leftSetting != null)
                    {
                        return leftSetting.DisplayName;
                    }
                    return null;
                }
            }

            public SourcedSetting RightSetting
            {
                get
                {
                    return rightSetting;
                }
                set
                {
                    rightSetting = value;
                    RaisePropertyChanged("RightSetting");
                    RaisePropertyChanged("RightSettingDisplayName");
                }
            }

            public string RightSettingDisplayName
            {
                get
                {
                    if (rightSetting != null)
                    {
                        return rightSetting.DisplayName;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// When both columns are resolved, this shows both short names and the inclusive type
            /// from JoinConverterUtil. Otherwise it lists each unresolved side as "LEFT" or "RIGHT"
            /// followed by its DisplaySourceIndex, inserted into the InputNoColumn resource text.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    // Assumes both sides are assigned, as AddKeySetting and the Create methods
                    // always do.
                    if (leftSetting.Source != null && rightSetting.Source != null)
                    {
                        return string.Format("{0}/{1} ({2})", leftSetting.DisplayShortName, rightSetting.DisplayShortName,
                                             JoinConverterUtil.DecideInclusiveType(leftSetting.Source.Type, rightSetting.Source.Type));
                    }
                    var names = new List<string>();
                    if (leftSetting.Source == null)
                    {
                        names.Add("LEFT" + leftSetting.DisplaySourceIndex);
                    }
                    if (rightSetting.Source == null)
                    {
                        names.Add("RIGHT" + rightSetting.DisplaySourceIndex);
                    }
                    return string.Format(ConverterConfigStrings.InputNoColumn, string.Join(",", names.ToArray()));
                }
            }

            /// <summary>
            /// Inverse of the parse in CreateKeySettings. Indexes "3" and "5" give "3/5".
            /// </summary>
            public string GetStringValue()
            {
                return string.Format("{0}/{1}", leftSetting.SourceIndex, rightSetting.SourceIndex);
            }
        }

        /// <summary>
        /// One output column. SourceOfOutput selects JOIN_KEY, LEFT or another side, and
        /// SettingSource holds a KeySetting or SourcedSetting matching that choice.
        /// </summary>
        public class OutputSetting : NotifyObject, ISetting
        {
            private string sourceOfOutput;

            public string SourceOfOutput
            {
                get
                {
                    return sourceOfOutput;
                }
                // SourceOfOutputString and DisplayName are derived from this value, so their
                // notifications are raised with it.
                set
                {
                    sourceOfOutput = value;
                    RaisePropertyChanged("SourceOfOutput");
                    RaisePropertyChanged("SourceOfOutputString");
                    RaisePropertyChanged("DisplayName");
                }
            }

            public string SourceOfOutputString
            {
                get
                {
                    // Null or empty sources return null without calling JoinConverterUtil.
                    if (!string.IsNullOrEmpty(sourceOfOutput))
                    {
                        return JoinConverterUtil.GetSourceOfOutputString(sourceOfOutput);
                    }
                    return null;
                }
            }

            /// <summary>
            /// A plain auto-property, so assigning it raises no notification. Callers such as
            /// UpdateLeftSettingSources raise DisplayName themselves.
            /// </summary>
            public ISetting SettingSource { get; set; }

            public string DisplayName
            {
                get
                {
                    // Dispatches on the runtime type of SettingSource. Null or any other ISetting
                    // gives null.
                    if (SettingSource is KeySetting)
                    {
                        return ((KeySetting) SettingSource).DisplayName;
                    }
                    if (SettingSource is SourcedSetting)
                    {
                        return ((SourcedSetting) SettingSource).DisplayName;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Inverse of CreateOutputSettings. A JOIN_KEY entry with a KeySetting gives
            /// "JOIN_KEY:3/5", and a source with a SourcedSetting gives "LEFT:2". Any other
            /// combination writes an empty index, such as "LEFT:".
            /// </summary>
            public string GetStringValue()
            {
                string sourceIndex;
                // A JOIN_KEY entry whose SettingSource is a SourcedSetting fails this check and
                // takes the next branch, writing that setting's SourceIndex.
                if ("JOIN_KEY".Equals(sourceOfOutput)
                    && SettingSource is KeySetting)
                {
                    KeySetting keySetting = (KeySetting)SettingSource;
                    sourceIndex = keySetting.GetStringValue();
                }
                else if (!string.IsNullOrEmpty(sourceOfOutput)
                    && SettingSource is SourcedSetting)
                {
                    SourcedSetting settingSource = (SourcedSetting)SettingSource;
                    sourceIndex = settingSource.SourceIndex;
                }
                else
                {
                    sourceIndex = string.Empty;
                }

                // A null sourceOfOutput formats as empty text, so an unset entry serializes as
                // ":".
                return string.Format("{0}:{1}", sourceOfOutput, sourceIndex);
            }
        }

        #endregion
    }
}
