/*
 * Edits an aggregate converter's settings: the chosen input source, the columns that source
 * offers, the grouping keys, the aggregated targets and the ordered output list. The constructor
 * reads the model's stored string lists into these collections. It selects the input first, so the
 * columns exist before each stored column index is resolved. Changing the input reloads the
 * columns and re-resolves every key, target and output against them by stored index. Apply turns
 * each collection back into strings ("index" for keys, "index/function" for targets, "index." or
 * "index.function" for outputs) and writes a list to the model only when it differs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    ///     AggregateConverter用の<see cref="ConverterConfigViewModel" />の派生クラス
    /// </summary>
    public class AggregateConverterConfigViewModel : ConverterConfigViewModel
    {
        /// <summary>
        /// Held as AggregateConverterModel so aggregate-specific fields and properties can be read
        /// and written without casting.
        /// </summary>
        private readonly AggregateConverterModel componentModel;

        /// <summary>
        /// Columns of the selected source, with each Index equal to its position. Every setting
        /// resolves its Source against this list. The list is refilled in place, so bindings keep
        /// the same instance.
        /// </summary>
        private readonly ObservableSettingCollection<ColumnInfo> inputColumns = 
            new ObservableSettingCollection<ColumnInfo>();

        private readonly ObservableSettingCollection<KeySetting> keySettings = 
            new ObservableSettingCollection<KeySetting>();

        private readonly ObservableSettingCollection<TargetSetting> targetSettings =
            new ObservableSettingCollection<TargetSetting>();
        
        /// <summary>
        /// The user's ordered output list, whose order Apply writes. Its items may hold setting
        /// objects of their own rather than those in keySettings or targetSettings.
        /// </summary>
        private readonly ObservableSettingCollection<OutputSetting> outputSettings =
            new ObservableSettingCollection<OutputSetting>();

        /// <summary>
        /// Starts at the no-input sentinel, so the setter reloads columns only once a different
        /// source is chosen.
        /// </summary>
        private string inputDataSelectedItem = ComponentModel.NoInputDataString;

        #region Constructor
        
        public AggregateConverterConfigViewModel(DesignerContext designerContext, AggregateConverterModel componentModel)
            : base(designerContext, componentModel)
        {
            this.componentModel = componentModel;
            this.ConfigureViewModel();
        }

        #endregion

        #region Bind property

        /// <summary>
        /// InputDataセクションのデータのソースを選択するComboBoxの選択状態にバインドされるプロパティ。
        /// </summary>
        public string InputDataSelectedItem
        {
            get { return this.inputDataSelectedItem; }
            set
            {
                // Columns are reloaded only on an actual change, so re-selecting the same entry
                // keeps every resolved source; the notification is raised either way.
                var oldValue = this.inputDataSelectedItem;
                this.inputDataSelectedItem = value;
                if (oldValue != this.inputDataSelectedItem)
                {
                    // If the lookup yields null, ResetInputColumnInfos just leaves the column list
                    // empty.
                    var selected = this.componentModel.Script.GetComponentByName(this.inputDataSelectedItem);
                    ResetInputColumnInfos(this.inputColumns, selected);

                    // Must follow the column reload, because each setting resolves its Source by
                    // position in the refreshed list.
                    this.UpdateSettingSources();
                }

                this.NotifyPropertyChanged("InputDataSelectedItem");
            }
        }

        /// <summary>
        /// A setting whose stored index lies beyond the new columns gets a null Source, which its
        /// display then shows as a missing column.
        /// </summary>
        private void UpdateSettingSources()
        {
            foreach (var keySetting in this.keySettings)
            {
                keySetting.SetSource(this.inputColumns);
            }

            foreach (var targetSetting in this.targetSettings)
            {
                targetSetting.SetSource(this.inputColumns);
            }

            foreach (var outputSetting in this.outputSettings)
            {
                // An output with no setting has nothing to resolve. DisplayName is still raised
                // for every output, because OutputSetting does not observe changes in its nested
                // setting.
                if (outputSetting.SettingSource != null)
                {
                    outputSetting.SettingSource.SetSource(inputColumns);
                }
                outputSetting.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        ///     入力データの項目のソース
        /// </summary>
        public ObservableCollection<ColumnInfo> InputColumns
        {
            get { return this.inputColumns; }
        }

        public ObservableCollection<KeySetting> KeySettings
        {
            get { return this.keySettings; }
        }

        public void AddKeySetting()
        {
            this.keySettings.Add(new KeySetting());
        }
        
        public void DeleteKeySettings(ICollection<KeySetting> settings)
        {
            this.keySettings.Remove(settings);
        }

        public ObservableCollection<TargetSetting> TargetSettings
        {
            get { return this.targetSettings; }
        }

        public void AddTargetSetting()
        {
            this.targetSettings.Add(new TargetSetting());
        }

        public void DeleteTargetSettings(ICollection<TargetSetting> settings)
        {
            this.targetSettings.Remove(settings);
        }

        /// <summary>
        /// Builds a fresh candidate list, separate from the stored outputSettings: keys with a
        /// resolved column, targets with both a column and a function, then a COUNT entry with no
        /// column. The candidates reference the same KeySetting and TargetSetting objects rather
        /// than copies.
        /// </summary>
        public ObservableCollection<OutputSetting> CreateOutputSettings()
        {
            ObservableCollection<OutputSetting> settings = 
                new ObservableCollection<OutputSetting>();
            
            foreach (var keySetting in this.keySettings)
            {
                if (keySetting.Source != null)
                {
                    OutputSetting setting = new OutputSetting
                    {
                        SettingSource = keySetting
                    };
                    settings.Add(setting);
                }
            }

            foreach (var targetSetting in this.targetSettings)
            {
                if (targetSetting.Source != null && targetSetting.Function != null)
                {
                    OutputSetting setting = new OutputSetting
                    {
                        SettingSource = targetSetting,
                    };
                    settings.Add(setting);
                }
            }

            // Appended last with no column, so it serializes as ".COUNT" and is displayed from the
            // function name and output type alone.
            settings.Add(new OutputSetting { SettingSource = new TargetSetting { Function = AggregateConverterUtil.GetFunction("COUNT") } });
            
            return settings;
        }

        public ObservableCollection<OutputSetting> OutputSettings
        {
            get { return this.outputSettings; }
        }

        public void AddOutputSetting()
        {
            this.outputSettings.Add(new OutputSetting());
        }
        
        public void DeleteOutputSettings(ICollection<OutputSetting> settings)
        {
            this.outputSettings.Remove(settings);
        }
        
        public void MoveUpOutputSettings(ICollection<OutputSetting> settings)
        {
            this.outputSettings.MoveUp(settings);
        }

        public void MoveDownOutputSettings(ICollection<OutputSetting> settings)
        {
            this.outputSettings.MoveDown(settings);
        }

        #endregion

        #region Restore and Apply

        /// <summary>
        /// Each stored entry is a column index string. Source is looked up by ColumnInfo.Index and
        /// stays null when the entry isn't a number or no column matches, while SourceIndex keeps
        /// the raw text. E.g. entry "1" with three columns resolves to the column whose Index is 1,
        /// displayed as position 2.
        /// </summary>
        public static IEnumerable<KeySetting> CreateKeySettings(ListField<string> field, IList<ColumnInfo> columns)
        {
            List<KeySetting> keySettings = new List<KeySetting>();
            for (int i = 0, count = field.Count; i < count; i++)
            {
                string key = field[i];
                KeySetting keySetting = new KeySetting
                {
                    SourceIndex = key,
                    Source = GetColumnInfo(columns, key),
                };
                keySettings.Add(keySetting);
            }
            return keySettings;
        }

        public static IEnumerable<TargetSetting> CreateTargetSettings(ListField<string> field, IList<ColumnInfo> columns)
        {
            List<TargetSetting> targetSettings = new List<TargetSetting>();
            for (int i = 0, count = field.Count; i < count; i++)
            {
                string target = field[i];

                // Entries take the form written by TargetSetting.GetStringValue: "2/COUNT" gives
                // SourceIndex "2" with the COUNT function, while "2/" gives a target with no
                // function.
                string[] keyAndFunction = target.Split('/');
                string key = keyAndFunction[0];
                string function = keyAndFunction[1];

                TargetSetting targetSetting = new TargetSetting
                {
                    SourceIndex = key,
                    Source = GetColumnInfo(columns, key),
                };


                if (!string.IsNullOrEmpty(function))
                {
                    targetSetting.Function = AggregateConverterUtil.GetFunction(function);
                }
                targetSettings.Add(targetSetting);
            }

            return targetSettings;
        }

        /// <summary>
        /// Reads entries in the form written by OutputSetting.GetStringValue, splitting on '.'.
        /// "2." gives a key, "2.COUNT" a target on column 2, and ".COUNT" the count with no column.
        /// An entry with no '.', or with both parts empty, still adds an output, but with a null
        /// SettingSource.
        /// </summary>
        public static IEnumerable<OutputSetting> CreateOutputSettings(ListField<string> field, IList<ColumnInfo> columns)
        {
            List<OutputSetting> outputSettings = new List<OutputSetting>();

            for (int i = 0, count = field.Count; i < count; i++)
            {
                OutputSetting outputSetting = new OutputSetting();

                string value = field[i];
                string[] outputSource = value.Split('.');
                if (outputSource.Length > 1)
                {
                    string key = outputSource[0];
                    string function = outputSource[1];

                    if (!string.IsNullOrEmpty(key) && string.IsNullOrEmpty(function))
                    {
                        outputSetting.SettingSource = new KeySetting
                        {
                            SourceIndex = key,
                            Source = GetColumnInfo(columns, key),
                        };
                    }

                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(function))
                    {
                        outputSetting.SettingSource = new TargetSetting
                        {
                            SourceIndex = key,
                            Source = GetColumnInfo(columns, key),
                            Function = AggregateConverterUtil.GetFunction(function),
                        };
                    }

                    if (string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(function))
                    {
                        outputSetting.SettingSource = new TargetSetting
                        {
                            Function = AggregateConverterUtil.GetFunction(function),
                        };
                    }
                }

                outputSettings.Add(outputSetting);
            }

            return outputSettings;
        }

        /// <summary>
        /// Order matters. The input is selected first, so inputColumns is filled before the stored
        /// indexes are resolved; the setting collections are still empty then, so
        /// UpdateSettingSources has nothing to do. If the source has no usable name, the sentinel
        /// stays selected and every Source stays null.
        /// </summary>
        private void ConfigureViewModel()
        {
            RelationModel relation = componentModel.InputDataFlow;
            if (relation != null)
            {
                var inputDataString = GetSourceName(relation);
                if (!string.IsNullOrEmpty(inputDataString))
                {
                    this.InputDataSelectedItem = inputDataString;
                }
            }

            // The casts require these fields to be StringListField; any other field type throws
            // InvalidCastException.
            StringListField keyAggrKeys = (StringListField)componentModel.Fields[AggregateConverterModel.KeyAggrKeys];
            var keySettings = CreateKeySettings(keyAggrKeys, this.inputColumns);
            this.keySettings.ReInitialize(keySettings);

            StringListField targets = (StringListField)componentModel.Fields[AggregateConverterModel.KeyTargets];
            var targetSettings = CreateTargetSettings(targets, this.inputColumns);
            this.targetSettings.ReInitialize(targetSettings);

            ManualOutputSetup = componentModel.ManualOutputSetup;
            
            StringListField outputSource = (StringListField)componentModel.Fields[ConverterComponentModel.KeyOutputSources];
            var outputSettings = CreateOutputSettings(outputSource, this.inputColumns);
            this.outputSettings.ReInitialize(outputSettings);
        }

        /// <summary>
        /// 変更を<see cref="ComponentModel" />へ反映する。
        /// </summary>
        public override void Apply()
        {
            // The no-input sentinel is stored in the model as an empty string.
            componentModel.Input = SelectedItemToInputDataString(InputDataSelectedItem);

            // InputColumnNamesとInputColumnTypesを設定
            List<string> inputColumnNames = new List<string>();
            List<string> inputColumnTypes = new List<string>();
            // Names and types are written in Index order by looking up 0 to Count-1. This needs
            // the Index values to be exactly 0..Count-1, as CreateInputColumnInfo assigns them.
            // ToDictionary throws on a duplicate Index, and a missing index throws
            // KeyNotFoundException.
            var columnInfos = this.inputColumns.ToDictionary(inputColumn => inputColumn.Index);
            for (int i = 0; i < this.inputColumns.Count; i++)
            {
                inputColumnNames.Add(columnInfos[i].Name);
                inputColumnTypes.Add(columnInfos[i].Type);
            }

            // Each list is assigned only when IsDifferentAttributes reports a difference, so
            // unchanged settings leave the model property untouched; ManualOutputSetup below is
            // assigned every time.
            if (ConverterUtil.IsDifferentAttributes(inputColumnNames, this.componentModel.InputColumnNames))
            {
                this.componentModel.InputColumnNames = inputColumnNames;
            }

            if (ConverterUtil.IsDifferentAttributes(inputColumnTypes, this.componentModel.InputColumnTypes))
            {
                this.componentModel.InputColumnTypes = inputColumnTypes;
            }

            List<string> aggrKeys = this.keySettings.Select(keySetting => keySetting.GetStringValue()).ToList();
            if (ConverterUtil.IsDifferentAttributes(aggrKeys, this.componentModel.AggrKeys))
            {
                this.componentModel.AggrKeys = aggrKeys;
            }

            List<string> targets = this.targetSettings.Select(targetSetting => targetSetting.GetStringValue()).ToList();
            if (ConverterUtil.IsDifferentAttributes(targets, this.componentModel.Targets))
            {
                this.componentModel.Targets = targets;
            }

            componentModel.ManualOutputSetup = this.ManualOutputSetup;

            List<string> outputSources = this.outputSettings.Select(outputSetting => outputSetting.GetStringValue()).ToList();
            if (ConverterUtil.IsDifferentAttributes(outputSources, this.componentModel.OutputSources))
            {
                this.componentModel.OutputSources = outputSources;
            }
        }

        #endregion

        #region Inner Classes
        
        /// <summary>
        /// Adds nothing to SourcedSetting. The separate type lets OutputSetting tell a grouping key
        /// from an aggregated target and serialize it as "index.".
        /// </summary>
        public class KeySetting : SourcedSetting
        {
        }
        
        /// <summary>
        /// Pairs a column with an aggregate function; either one may be unset while the user is
        /// editing.
        /// </summary>
        public class TargetSetting : SourcedSetting
        {
            private AggregateFunction function;

            public string FunctionDisplayName
            {
                get
                {
                    if (this.function == null)
                    {
                        return string.Empty;
                    }

                    return this.function.Message;
                }
            }

            public AggregateFunction Function
            {
                get { return this.function; }
                set
                {
                    // Also raises FunctionDisplayName, since that text is derived from the
                    // function.
                    this.function = value;
                    this.RaisePropertyChanged("Function");
                    this.RaisePropertyChanged("FunctionDisplayName");
                }
            }

            public override string GetStringValue()
            {
                // With SourceIndex "2" and COUNT this gives "2/COUNT". A missing function gives
                // "2/", which CreateTargetSettings reads back as a target with no function.
                return string.Format("{0}/{1}", this.SourceIndex, this.Function != null ? this.Function.Name : null);
            }
        }

        public class OutputSetting : NotifyObject, ISetting
        {
            private SourcedSetting settingSource;

            /// <summary>
            /// Text depends on the kind of setting. A key shows its column, and anything other than
            /// a key or target gives null. A COUNT target with no column shows the function with
            /// its output type; any other target without a column falls back to its own display
            /// name. A target with a column shows the processed-source format plus the output type
            /// for that column's type.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (this.SettingSource is KeySetting)
                    {
                        return this.SettingSource.DisplayName;
                    }

                    TargetSetting target = this.SettingSource as TargetSetting;
                    if (target == null)
                    {
                        return null;
                    }

                    if (target.Source == null)
                    {
                        if (target.Function != null && target.Function.Name == "COUNT")
                        {
                            string outputType = target.Function.GetOutputType(TableDataTypeUtil.ToString(-1));
                            return target.FunctionDisplayName + string.Format(" ({0})", outputType);
                        }
                        return target.DisplayName;
                    }

                    // Reaching this line requires target.Function to be set, because its output
                    // type is computed from the column's type.
                    return string.Format(ConverterConfigStrings.AggregateConverterProcessedSource, target.DisplayShortName, target.FunctionDisplayName)
                        + string.Format(" ({0})", target.Function.GetOutputType(target.Source.Type));
                }
            }
            
            public SourcedSetting SettingSource
            {
                get { return this.settingSource; }
                set
                {
                    this.settingSource = value;
                    this.RaisePropertyChanged("SettingSource");
                    this.RaisePropertyChanged("DisplayName");
                }
            }

            /// <summary>
            /// A key gives "2.", a target gives "2.COUNT", and the count with no column gives
            /// ".COUNT", since a null SourceIndex formats as empty. The static CreateOutputSettings
            /// reverses these forms.
            /// </summary>
            public string GetStringValue()
            {
                KeySetting key = this.SettingSource as KeySetting;
                if (key != null)
                {
                    return string.Format("{0}.", key.SourceIndex);
                }
                TargetSetting target = this.SettingSource as TargetSetting;
                if (target != null)
                {
                    string function = target.Function != null ? target.Function.Name : string.Empty;
                    return string.Format("{0}.{1}", target.SourceIndex, function);
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
