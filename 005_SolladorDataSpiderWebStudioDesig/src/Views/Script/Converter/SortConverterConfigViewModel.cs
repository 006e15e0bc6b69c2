/*
 * Holds the editable settings of a sort converter: the chosen input component, the columns it
 * offers, the ordered sort keys, a keep-order flag and the output column list. The constructor
 * loads all of these from the SortConverterModel through ConfigureViewModel. Apply writes them
 * back, and replaces a list property only when ConverterUtil.IsDifferentAttributes reports a
 * change. Choosing another input component refills the shared column list and points every key and
 * output setting at it again, which also clears or defaults key data types. Keys are stored as
 * "index/dataType/order" strings and outputs as column index strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public class SortConverterConfigViewModel : ConverterConfigViewModel
    {
        /// <summary>
        /// Typed model kept beside the base class's copy; it is read once by ConfigureViewModel and
        /// written only by Apply.
        /// </summary>
        private readonly SortConverterModel componentModel;
        /// <summary>
        /// Columns of the selected input component. This one instance is handed to every key and
        /// output setting as their source and exposed as InputColumns, so it is refilled in place;
        /// being readonly, it is never replaced.
        /// </summary>
        private readonly ObservableSettingCollection<ColumnInfo> inputColumns = new ObservableSettingCollection<ColumnInfo>();

        private readonly ObservableSettingCollection<KeySetting> keySettings = new ObservableSettingCollection<KeySetting>();
        private bool keepOrder;
        private readonly ObservableSettingCollection<OutputSetting> outputSettings = new ObservableSettingCollection<OutputSetting>();
        /// <summary>
        /// Starts at NoInputDataString, so the first real source name assigned counts as a change
        /// and loads the columns.
        /// </summary>
        private string inputDataSelectedItem = ComponentModel.NoInputDataString;

        public SortConverterConfigViewModel(DesignerContext designerContext, SortConverterModel componentModel)
            : base(designerContext, componentModel)
        {
            this.componentModel = componentModel;
            ConfigureViewModel();
        }

        #region input data

        public string InputDataSelectedItem
        {
            get { return inputDataSelectedItem; }
            set {
                var prev = inputDataSelectedItem;
                inputDataSelectedItem = value;
                // Only a real change reloads columns and re-points settings; assigning the same
                // name still raises PropertyChanged but leaves the settings untouched.
                if (prev != inputDataSelectedItem)
                {
                    var selectedComponentModel = componentModel.Script.GetComponentByName(inputDataSelectedItem);
                    ResetInputColumnInfos(inputColumns, selectedComponentModel);
                    UpdateSettingSources();
                }

                NotifyPropertyChanged("InputDataSelectedItem");
            }
        }

        /// <summary>
        /// Points every key and output setting at the current column list, for example after the
        /// input component changes.
        /// </summary>
        private void UpdateSettingSources()
        {
            foreach (var keySetting in keySettings)
            {
                keySetting.SetSource(inputColumns);
                // Runs after SetSource, so it judges DataType against whatever Source that call
                // leaves; keys on non-string columns lose their data type here.
                keySetting.UpdateDataType();
            }

            foreach (var outputSetting in outputSettings)
            {
                outputSetting.SetSource(inputColumns);
            }
        }

        #endregion

        #region input columns

        public ObservableCollection<ColumnInfo> InputColumns
        {
            get { return inputColumns; }
        }

        #endregion input columns

        #region key settings


        public ObservableCollection<KeySetting> KeySettings
        {
            get { return keySettings; }
        }

        public void AddKeySetting()
        {
            // A new key starts with ascending order and with no source or data type; DataType
            // stays null until a string column is picked.
            keySettings.Add(new KeySetting() {Order = "ASCENDING"});
        }

        public void DeleteKeySettings(ICollection<KeySetting> settings)
        {
            keySettings.Remove(settings);
        }

        public void MoveUpKeySettings(ICollection<KeySetting> settings)
        {
            keySettings.MoveUp(settings);
        }

        public void MoveDownKeySettings(ICollection<KeySetting> settings)
        {
            keySettings.MoveDown(settings);
        }

        #endregion key settings

        #region keep order

        public bool KeepOrder
        {
            get { return keepOrder; }
            set
            {
                keepOrder = value;

                NotifyPropertyChanged("KeepOrder");
            }
        }

        #endregion keep order

        #region output fields

        /// <summary>
        /// Builds a default output list with one entry per input column, in column order, without
        /// touching outputSettings. For columns with indexes 0, 1 and 2 it yields SourceIndex "0",
        /// "1" and "2".
        /// </summary>
        public ObservableCollection<OutputSetting> CreateOutputSettings()
        {
            var result = new ObservableCollection<OutputSetting>();
            foreach (var column in inputColumns) // add all
            {
                var outputField = new OutputSetting()
                                      {
                                          Source = column,
                                          SourceIndex = column.Index.ToString()
                                      };
                result.Add(outputField);
            }
            return result;
        }

        public ObservableCollection<OutputSetting> OutputSettings
        {
            get { return outputSettings; }
        }

        public void AddOutputSetting()
        {
            outputSettings.Add(new OutputSetting());
        }

        public void DeleteOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.Remove(settings);
        }

        public void MoveUpOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.MoveUp(settings);
        }

        public void MoveDownOutputSettings(ICollection<OutputSetting> settings)
        {
            outputSettings.MoveDown(settings);
        }




        #endregion output fields

        /// <summary>
        /// Parses stored key strings of the form index/dataType/order. "2/STRING/ASCENDING" becomes
        /// SourceIndex "2", DataType "STRING", Order "ASCENDING", and Source is the column with
        /// index 2. An entry with fewer than three slash-separated parts makes the array index
        /// throw.
        /// </summary>
        public static IEnumerable<KeySetting> CreateKeySettings(ListField<string> keysField, IList<ColumnInfo> columns)
        {
            var items = new List<KeySetting>();

            for (int i = 0, c = keysField.Count; i < c; i++)
            {
                string item = keysField[i];
                string[] splitted = item.Split('/');
                var index = splitted[0];
                var keySetting = new KeySetting()
                                     {
                                         SourceIndex = index,
                                         DataType = splitted[1],
                                         Order = splitted[2],
                                         Source = GetColumnInfo(columns, index)
                                     };

                items.Add(keySetting);
            }
            return items;
        }

        /// <summary>
        /// Each stored entry is just a column index string; it is kept as SourceIndex and also
        /// resolved to a column of the given list.
        /// </summary>
        public static IEnumerable<OutputSetting> CreateOutputSettings(ListField<string> field, IList<ColumnInfo> columns)
        {
            var items = new List<OutputSetting>();

            for (int i = 0, c = field.Count; i < c; i++)
            {
                string item = field[i];
                var outputSetting = new OutputSetting()
                                 {
                                     SourceIndex = item,
                                     Source = GetColumnInfo(columns, item)
                                 };
                items.Add(outputSetting);
            }

            return items;
        }

        /// <summary>
        /// The input selection is set first so that its setter fills inputColumns before keys and
        /// outputs resolve their Source against it. Otherwise every Source would be looked up in an
        /// empty list.
        /// </summary>
        private void ConfigureViewModel()
        {
            // input data
            var inputDataFlow = componentModel.InputDataFlow;
            if (inputDataFlow != null)
            {
                var sourceName = GetSourceName(inputDataFlow);
                // A null or empty name keeps NoInputDataString, so inputColumns stays empty and no
                // key or output resolves a Source.
                if (!string.IsNullOrEmpty(sourceName))
                {
                    InputDataSelectedItem = sourceName;
                }
            }

            KeepOrder = componentModel.KeepOrder;
            // key settings
            var keysField = (StringListField)componentModel.Fields[SortConverterModel.KeySortKeys];
            // The local names shadow the fields, hence the this. prefix on the collections being
            // refilled.
            var keySettings = CreateKeySettings(keysField, inputColumns);
            this.keySettings.ReInitialize(keySettings);

            // output fields
            ManualOutputSetup = componentModel.ManualOutputSetup;
            var field = (StringListField)componentModel.Fields[ConverterComponentModel.KeyOutputSources];
            var outputSettings = CreateOutputSettings(field, inputColumns);
            this.outputSettings.ReInitialize(outputSettings);
        }

        /// <summary>
        /// Copies the view state back into the model; list properties are assigned only when their
        /// contents differ from what the model already holds.
        /// </summary>
        public override void Apply()
        {
            // input data
            componentModel.Input = SelectedItemToInputDataString(InputDataSelectedItem);

            // input columns
            var names = new List<string>();
            var types = new List<string>();
            // Names and types are gathered in one pass, so entry i of both lists describes the
            // same column.
            foreach (var column in inputColumns)
            {
                names.Add(column.Name);
                types.Add(column.Type);
            }

            if (ConverterUtil.IsDifferentAttributes(names, componentModel.InputColumnNames))
            {
                componentModel.InputColumnNames = names;
            }

            if (ConverterUtil.IsDifferentAttributes(types, componentModel.InputColumnTypes))
            {
                componentModel.InputColumnTypes = types;
            }


            // key settings
            var keySettings = this.keySettings.Select(keySetting => keySetting.GetStringValue()).ToList();
            // Keys are saved in the same slash format that CreateKeySettings parses on the next
            // load.
            if (ConverterUtil.IsDifferentAttributes(keySettings, componentModel.SortKeys))
            {
                componentModel.SortKeys = keySettings;
            }
            
            // keep order
            componentModel.KeepOrder = keepOrder;

            // output fields
            componentModel.ManualOutputSetup = ManualOutputSetup;
            // Only column indexes are saved; CreateOutputSettings resolves them back to columns
            // when the view is next opened.
            var outputSettings = this.outputSettings.Select(outputSetting => outputSetting.SourceIndex).ToList();
            if (ConverterUtil.IsDifferentAttributes(outputSettings, componentModel.OutputSources))
            {
                componentModel.OutputSources = outputSettings;
            }
        }

        #region KeySetting class

        /// <summary>
        /// One sort key: a source column inherited from SourcedSetting, a DataType that is only
        /// kept for string columns, and an Order. Each setter also raises the matching display-name
        /// property, so grid cells bound to the display names refresh.
        /// </summary>
        public class KeySetting : SourcedSetting
        {
            private string dataType;
            private string order;

            public string DataType
            {
                get { return dataType; }
                set
                {
                    dataType = value;

                    RaisePropertyChanged("DataType");
                    RaisePropertyChanged("DataTypeDisplayName");
                }
            }

            /// <summary>
            /// If the source is missing or is not a string column, DataType becomes null. If it is
            /// a string column and DataType is empty, DataType becomes "STRING"; an existing choice
            /// is kept. Switching a key from a string column to an integer column clears it, and
            /// switching back sets "STRING".
            /// </summary>
            public void UpdateDataType()
            {
                var type = TableDataTypeUtil.ToString(TableDataType.TypeString);
                if (Source == null || Source.Type != type)
                {
                    DataType = null;
                }

                if (Source != null && Source.Type == type && string.IsNullOrEmpty(DataType))
                {
                    DataType = "STRING";
                }
            }

            /// <summary>
            /// Returns null when no data type is set, so the grid cell stays blank instead of
            /// showing a looked-up name.
            /// </summary>
            public string DataTypeDisplayName
            {
                get
                {
                    if (!string.IsNullOrEmpty(dataType))
                    {
                        return SortConverterUtil.GetDataTypeDisplayName(DataType);
                    }
                    return null;
                }
            }

            public string Order
            {
                get { return order; }
                set
                {
                    order = value;
                    RaisePropertyChanged("Order");
                    RaisePropertyChanged("OrderDisplayName");
                }
            }

            public string OrderDisplayName
            {
                get
                {
                    if (!string.IsNullOrEmpty(Order))
                    {
                        return SortConverterUtil.GetOrderDisplayName(Order);
                    }
                    return null;
                }
            }

            /// <summary>
            /// A null part formats as empty. SourceIndex "1", no DataType and Order "DESCENDING"
            /// give "1//DESCENDING", which CreateKeySettings reads back with an empty DataType.
            /// </summary>
            public override string GetStringValue()
            {
                return string.Format("{0}/{1}/{2}", SourceIndex, DataType, Order);
            }
        }

        #endregion

        #region OutputField class

        /// <summary>
        /// Adds nothing to SourcedSetting; it exists so output entries have their own type in the
        /// collections and grids.
        /// </summary>
        public class OutputSetting : SourcedSetting
        {
        }

        #endregion
    }
}
