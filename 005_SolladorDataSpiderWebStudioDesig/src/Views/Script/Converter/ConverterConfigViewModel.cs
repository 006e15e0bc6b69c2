/*
 * Serves as the shared base for converter configuration view models. It lists candidate input
 * sources and holds ManualOutputSetup. Its static helpers turn a relation or a combo selection
 * into an input string, and a schema into column descriptions. The nested setting types keep a
 * stored column index as text, resolve it to a ColumnInfo either by Index or by list position, and
 * format display text with one-based positions. Derived classes refill their column list through
 * ResetInputColumnInfos when the input changes, call SetSource on their settings, and implement
 * Apply to write back to the model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    ///     ConverterConfigWindowのViewModel
    /// </summary>
    public abstract class ConverterConfigViewModel : DesignerBaseViewModel
    {
        /// <summary>
        /// Renders name, one-based position and type: a column "amount" at Index 2 with type t
        /// appears as "amount[3] (t)".
        /// </summary>
        private const string DisplayNameFormat = "{0}[{1}] ({2})";
        private const string DisplayNameShortFormat = "{0}[{1}]";

        private readonly ObservableCollection<string> inputDataList = new ObservableCollection<string>();
        /// <summary>
        /// The base keeps its own reference, used to enumerate the script's candidates and to
        /// exclude this converter from them.
        /// </summary>
        private readonly ConverterComponentModel componentModel;

        private bool manualOutputsetup;

        protected ConverterConfigViewModel(DesignerContext designerContext, ConverterComponentModel componentModel)
            : base(designerContext)
        {
            this.componentModel = componentModel;
            // The no-input sentinel is added first, before any candidates, so it is always the
            // list's first entry.
            this.inputDataList.Add(ComponentModel.NoInputDataString);
            this.ConfigureInputData();
        }

        /// <summary>
        ///     InputDataのItemsSource。
        /// </summary>
        public ObservableCollection<string> InputDataList
        {
            get { return this.inputDataList; }
        }

        /// <summary>
        /// Candidates come in two groups: other components that output XML, then the script's input
        /// variables of Xml type. Names are added as they are, so a component and a variable with
        /// the same name both appear.
        /// </summary>
        private void ConfigureInputData()
        {
            // Componentを列挙し，XMLDocumentを出力するものをリストアップ
            foreach (var component in this.componentModel.Script.GetComponentsWithXmlOutput())
            {
                if (component is ScriptOriginComponentModel || component == this.componentModel)
                {
                    // ScriptOriginは除外，自分も対象外
                    continue;
                }

                this.inputDataList.Add(component.Name);
            }

            // Scriptに定義された入力用のList型のVariableを列挙してリストアップ
            foreach (var var in this.componentModel.Script.Variables)
            {
                if (var.InputParam && var.ValueType == IoType.Xml)
                {
                    this.inputDataList.Add(var.Name);
                }
            }
        }

        public bool ManualOutputSetup
        {
            get { return this.manualOutputsetup; }
            set
            {
                // Raised on every assignment, even when the value is unchanged.
                this.manualOutputsetup = value;
                this.NotifyPropertyChanged("ManualOutputSetup");
            }
        }

        /// <summary>
        ///     変更を<see cref="ComponentModel" />へ反映する。
        /// </summary>
        public abstract void Apply();

        #region Common methods

        /// <summary>
        ///     RelationのFromNameを表示用の名前に直します。
        /// </summary>
        /// <param name="relation">Relation</param>
        /// <returns>表示用の文字列</returns>
        protected static string GetSourceName(RelationModel relation)
        {
            // A named source returns its name, and an unnamed script origin uses the relation's
            // FromName. Any other unnamed source gives null, which leaves the caller's default
            // selection in place.
            ComponentModel model = relation.FromModel;
            if (!string.IsNullOrEmpty(model.Name))
            {
                return model.Name;
            }

            if (model is ScriptOriginComponentModel)
            {
                return relation.FromName;
            }

            return null;
        }

        /// <summary>
        ///     InputDataのComboBoxで選択したものに対応する入力データを返します。
        /// </summary>
        /// <param name="selectedItem">ComboBoxの選択しているItem</param>
        /// <returns>対応するデータ</returns>
        protected static string SelectedItemToInputDataString(string selectedItem)
        {
            // An empty selection and the sentinel both map to an empty string, so the sentinel
            // text is never written into a model.
            if (string.IsNullOrEmpty(selectedItem) || selectedItem.Equals(ComponentModel.NoInputDataString))
            {
                return string.Empty;
            }

            return selectedItem;
        }

        protected static ICollection<ColumnInfo> CreateInputColumnInfo(string schema)
        {
            List<string> columnNames = new List<string>();
            List<string> columnTypes = new List<string>();

            // Names and types come back as parallel lists. Each type is read at the same position
            // as its name, so every name needs a matching type.
            ConverterUtil.SetupColumnNamesAndColumnTypesBySchema(schema, ref columnNames, ref columnTypes);

            List<ColumnInfo> columnInfos = new List<ColumnInfo>();
            for (int i = 0; i < columnNames.Count; i++)
            {
                // Index is the zero-based position in the schema; SetSource and Apply both rely on
                // it matching the list order.
                ColumnInfo info = new ColumnInfo
                {
                    Name = columnNames[i],
                    Index = i,
                    Type = columnTypes[i],
                };
                columnInfos.Add(info);
            }
            return columnInfos;
        }

        /// <summary>
        /// Clear and refill run between BeginUpdate and EndUpdate, and the finally block closes the
        /// update on every early return. Only the first Xml constraint's schema is used. An
        /// unselected or unsupported source leaves the list empty.
        /// </summary>
        protected static void ResetInputColumnInfos(ObservableSettingCollection<ColumnInfo> inputColumns, ComponentModel selected)
        {
            inputColumns.BeginUpdate();
            try
            {
                inputColumns.Clear();

                if (selected == null)
                {
                    return;
                }

                // A variable-processing component takes priority: its OutputSchema is used instead
                // of its output constraints.
                VariableProcessingComponentModel variableProcessing = selected as VariableProcessingComponentModel;
                if (variableProcessing != null)
                {
                    inputColumns.AddRange(CreateInputColumnInfo(variableProcessing.OutputSchema));
                    return;
                }

                foreach (IOValueConstraint constraint in selected.OutputValueConstraints)
                {
                    if (constraint.IOType == IoType.Xml)
                    {
                        inputColumns.AddRange(CreateInputColumnInfo(constraint.Schema));
                        return;
                    }
                }
            }
            finally
            {
                inputColumns.EndUpdate();
            }
        }

        /// <summary>
        /// Matches on the ColumnInfo.Index property rather than list position. An empty or
        /// non-numeric key, or an index that no column has, yields null.
        /// </summary>
        protected static ColumnInfo GetColumnInfo(IList<ColumnInfo> columns, string key)
        {
            int index;
            if (!string.IsNullOrEmpty(key) && int.TryParse(key, out index))
            {
                return columns.FirstOrDefault(column => column.Index == index);
            }
            return null;
        }

        #endregion

        public class ColumnInfo
        {
            public string Name { get; set; }

            public int Index { get; set; }

            public string Type { get; set; }

            public string DisplayName
            {
                get { return string.Format(DisplayNameFormat, this.Name, this.Index + 1, this.Type); }
            }
        }

        public abstract class NotifyObject : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void RaisePropertyChanged(string propertyName)
            {
                // Thread-safe
                PropertyChangedEventHandler handler = this.PropertyChanged;
                // The check and the call both use the local copy, so a handler removed after the
                // copy still receives this one event.
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public interface ISetting
        {
            string GetStringValue();
        }

        public interface ISourcedSetting : ISetting
        {
            string SourceIndex { get; set; }

            ColumnInfo Source { get; set; }
        }

        /// <summary>
        /// SourceIndex keeps the stored text and Source holds the resolved column. They are set
        /// independently, so the text survives while no column matches.
        /// </summary>
        public class SourcedSetting : NotifyObject, ISourcedSetting
        {
            private string sourceIndex;

            private ColumnInfo source;

            /// <summary>
            /// Has three cases: a resolved column uses the full format, an unresolved but indexed
            /// setting shows the InputNoColumn message with the one-based index, and anything else
            /// is empty.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (this.Source != null)
                    {
                        return string.Format(DisplayNameFormat, this.Source.Name, this.DisplaySourceIndex, this.Source.Type);
                    }

                    if (!string.IsNullOrEmpty(this.SourceIndex))
                    {
                        return string.Format(
                            ConverterConfigStrings.InputNoColumn, 
                            this.DisplaySourceIndex);
                    }

                    return string.Empty;
                }
            }

            /// <summary>
            /// Follows the same three cases as DisplayName, but leaves out the type.
            /// </summary>
            public string DisplayShortName
            {
                get
                {
                    if (this.Source != null)
                    {
                        return string.Format(DisplayNameShortFormat, this.Source.Name, this.DisplaySourceIndex);
                    }

                    if (!string.IsNullOrEmpty(this.SourceIndex))
                    {
                        return string.Format(
                            ConverterConfigStrings.InputNoColumn, 
                            this.DisplaySourceIndex);
                    }

                    return string.Empty;
                }
            }

            public string SourceIndex
            {
                get { return this.sourceIndex; }
                set
                {
                    int sourceIndex;
                    // DisplaySourceIndex is computed here: "0" becomes "1", and text that is not a
                    // number gives null. No change notification is raised for SourceIndex itself.
                    this.DisplaySourceIndex = int.TryParse(value, out sourceIndex) ? (sourceIndex + 1).ToString() : null;
                    this.sourceIndex = value;
                }
            }

            public string DisplaySourceIndex { get; private set; }

            public ColumnInfo Source
            {
                get { return this.source; }
                set
                {
                    this.source = value;
                    this.RaisePropertyChanged("Source");
                    this.RaisePropertyChanged("DisplayName");
                }
            }

            /// <summary>
            /// Resolves by list position, which equals ColumnInfo.Index for lists built by
            /// CreateInputColumnInfo. A non-numeric index, or one at or past Count, clears Source;
            /// e.g. SourceIndex "4" against three columns sets Source to null.
            /// </summary>
            public void SetSource(IList<ColumnInfo> columns)
            {
                int columnIndex;
                if (int.TryParse(this.SourceIndex, out columnIndex) && columnIndex < columns.Count)
                {
                    this.Source = columns[columnIndex];
                }
                else
                {
                    this.Source = null;
                }
            }

            /// <summary>
            /// Serializes as the bare index; TargetSetting overrides this to append the function
            /// name.
            /// </summary>
            public virtual string GetStringValue()
            {
                return this.SourceIndex;
            }
        }
    }
}
