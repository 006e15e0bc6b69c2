/*
 * Holds the editable copy of one fixed-length structured field for the configuration wizard. The
 * constructor loads each field value into a bindable property, Finish writes them back, and in Add
 * mode Finish also attaches the field to its parent container. The selected data type decides
 * which option groups are visible, and the selected sign type decides whether nibble input is
 * enabled. The initialized flag suppresses validation while the constructor assigns properties.
 * After construction, each validation run recomputes the shared Finish button state from the
 * errors of the fields that are currently visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// 構成定義設定のウィザードの ViewModel です。
    /// </summary>
    public class FixedLengthFieldConfigViewModel : INotifyPropertyChanged
    {
        #region フィールド
        /// <summary>
        /// Supplies the charset list; it must be assigned before the Charset defaulting in the
        /// constructor, which reads CharsetNames.
        /// </summary>
        private readonly ICharsetInfoService charsetInfoService;
        private readonly ConfigType configType;
        private readonly StructuredField field;
        private readonly ButtonModel buttonModel;
        private readonly OperationMode mode;
        private readonly ValidationService validation;

        private string name;
        private int startPosition;
        private int dataTypeIndex;
        private int length;
        private int justificationIndex;

        private string paddingLabel;
        private PaddingMode paddingMode;
        private int paddingIndex;
        private string paddingChar;
        private Visibility paddingCharVisibility;

        private Visibility tagVisibility;
        private Visibility charsetVisibility;
        private Visibility dateFormatVisibility;
        private Visibility zoneNibbleVisibility;
        private Visibility decimalFieldVisibility;

        private string tag;
        private bool charsetEnabled;
        private string charset;
        
        private string dateFormat;

        private int scale;
        private string zoneNibble;
        private int signTypeIndex;
        private bool nibbleEnabled;
        private string plusNibble;
        private string minusNibble;

        /// <summary>
        /// Stays false while the constructor assigns properties, so nibble setters and the index
        /// change handlers skip validation until the field is fully loaded.
        /// </summary>
        private bool initialized;
        #endregion

        #region イベント
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="configType">設定の種類</param>
        /// <param name="field">設定を行うフィールド</param>
        /// <param name="buttonModel">ボタンモデル</param>
        /// <param name="mode">操作モード</param>
        public FixedLengthFieldConfigViewModel(
            ConfigType configType,
            StructuredField field, 
            ButtonModel buttonModel,
            OperationMode mode)
        {
            this.configType = configType;
            this.field = field;
            this.buttonModel = buttonModel;
            this.mode = mode;

            this.validation = new ValidationService();
            // The handler only decides the Finish state; it does not change any values.
            this.validation.ValidationExecuted += OnValidationExecuted;

            this.charsetInfoService = Studio.StudioContext.GetService<ICharsetInfoService>();

            // The Name setter is not gated by initialized, so its required and duplicate-sibling
            // checks already run here, against the field's stored name.
            Name = field.Name;
            StartPosition = field.StartPoint;
            // Setting DataTypeIndex also runs OnDataTypeIndexChanged, so the option group
            // visibilities are already correct when the page binds.
            DataTypeIndex = DataTypes.IndexOf(field.DataType);
            Length = field.Length;
            JustificationIndex = Justifications.IndexOf(field.Justification);

            PaddingLabel = StructuredTextUtil.GetPaddingLabel(this.mode);
            // PaddingMode is set before the padding index and character because its setter sets
            // PaddingCharVisibility and the lines below test the mode.
            this.PaddingMode = field.PaddingMode;
            int paddingIndex = Padding.IndexOf(field.Padding);
            // A padding that is not in the list falls back to the first entry, so the combo box
            // always has a selection.
            PaddingIndex = paddingIndex == -1 ? 0 : paddingIndex;
            // The free-text box keeps the stored padding unless it was matched in List mode; for
            // example, mode List with a match at index 2 gives PaddingIndex 2 and an empty
            // PaddingChar.
            PaddingChar = (paddingIndex == -1 || this.PaddingMode != PaddingMode.List) ? field.Padding : string.Empty;

            Tag = field.Tag;
            // A stored charset means the override is enabled; with none, the combo box still shows
            // the first available name while staying disabled.
            IsCharsetEnabled = !string.IsNullOrEmpty(field.Charset);
            Charset = string.IsNullOrEmpty(field.Charset) ? CharsetNames[0] : field.Charset;
            DateFormat = field.DateFormat;

            Scale = field.Scale;
            ZoneNibble = field.ZoneNibble;
            // Triggers OnSignTypeIndexChanged, which derives IsNibbleEnabled before the nibble
            // values are loaded.
            SignTypeIndex = SignTypes.IndexOf(field.SignType);
            PlusNibble = field.PlusNibble;
            MinusNibble = field.MinusNibble;

            // From this point on, property changes trigger validation.
            initialized = true;
        }
        #endregion

        #region メソッド
        public void Finish()
        {
            field.Name = Name;
            // Both lists are rebuilt on each access, so the stored index is matched against a
            // fresh copy of the same source order.
            field.DataType = DataTypes[DataTypeIndex];
            field.Length = Length;
            field.Justification = Justifications[JustificationIndex];
            field.PaddingMode = this.PaddingMode;
            // In List mode the chosen entry's DisplayString is saved; otherwise whatever was typed
            // as the padding character is saved as is.
            field.Padding = (this.PaddingMode == PaddingMode.List) ? Paddings[PaddingIndex].DisplayString : PaddingChar;
            field.Tag = Tag;
            // A disabled override or an empty name both write null, so the field is left without a
            // charset of its own.
            field.Charset = (IsCharsetEnabled && !string.IsNullOrEmpty(Charset)) ? Charset : null;
            field.DateFormat = DateFormat;
            field.Scale = Scale;
            field.ZoneNibble = ZoneNibble;
            field.SignType = SignTypes[SignTypeIndex];
            field.PlusNibble = PlusNibble;
            field.MinusNibble = MinusNibble;

            // Only a new field has to be attached to its parent; in edit mode the field is already
            // in the tree and is updated in place.
            if (configType == ConfigType.Add)
            {
                // The cast assumes the parent of a field being added implements IFieldContainer.
                IFieldContainer fieldContainer = (IFieldContainer)field.Parent;
                fieldContainer.Add(field);
            }
        }
        #endregion

        #region プロパティ
        public ValidationService Validation
        {
            get { return validation; }
        }

        /// <summary>
        /// Fields created as Structured get the structured field image; any other CreatedAs value
        /// gets the constant field image.
        /// </summary>
        public string BannerImageUri
        {
            get
            {
                if (this.field.CreatedAs == CreatedAs.Structured)
                {
                    return "/WebStudio.Studio;component/Images/StructuredField_large.png";
                }
                else
                {
                    return "/WebStudio.Studio;component/Images/StructuredFieldConstant_large.png";
                }
            }
        }

        [Required(
            ErrorMessageResourceType = typeof(StructuredTextStrings),
            ErrorMessageResourceName = "FieldNameRequiredErrorMessage")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "Name");
                // The duplicate check is given the field itself, so sibling names are looked up
                // through the field's own position in the tree.
                StructuredTextUtil.ValidateNoDuplicateSiblingName(this.field, value);

                name = value;
                OnPropertyChanged("Name");
            }
        }

        public int StartPosition
        {
            get
            {
                return startPosition;
            }
            set
            {
                startPosition = value;
                OnPropertyChanged("StartPosition");
            }
        }

        /// <summary>
        /// Returns a new copy on every read, so changes to the returned list do not affect
        /// DataType.Types.
        /// </summary>
        public IList<DataType> DataTypes
        {
            get
            {
                return new List<DataType>(DataType.Types);
            }
        }

        public int DataTypeIndex
        {
            get
            {
                return dataTypeIndex;
            }
            set
            {
                dataTypeIndex = value;
                OnPropertyChanged("DataTypeIndex");
                OnDataTypeIndexChanged();
            }
        }

        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
                OnPropertyChanged("Length");
            }
        }

        public IList<Justification> Justifications
        {
            get
            {
                return new List<Justification>(Justification.Justifications);
            }
        }

        public int JustificationIndex
        {
            get
            {
                return justificationIndex;
            }
            set
            {
                justificationIndex = value;
                OnPropertyChanged("JustificationIndex");
            }
        }

        public string PaddingLabel
        {
            get
            {
                return paddingLabel;
            }
            set
            {
                paddingLabel = value;
                OnPropertyChanged("PaddingLabel");
            }
        }

        public PaddingMode PaddingMode
        {
            get
            {
                return paddingMode;
            }
            set
            {
                paddingMode = value;
                OnPropertyChanged("PaddingMode");
                // The free-text padding box is shown only when the mode is not List, where the
                // padding comes from the Paddings list instead.
                PaddingCharVisibility = value == PaddingMode.List ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public IList<Padding> Paddings
        {
            get
            {
                return new List<Padding>(Padding.Paddings);
            }
        }

        public int PaddingIndex
        {
            get
            {
                return paddingIndex;
            }
            set
            {
                paddingIndex = value;
                OnPropertyChanged("PaddingIndex");
            }
        }

        public string PaddingChar
        {
            get
            {
                return paddingChar;
            }
            set
            {
                paddingChar = value;
                OnPropertyChanged("PaddingChar");
            }
        }

        public Visibility PaddingCharVisibility
        {
            get
            {
                return paddingCharVisibility;
            }
            set
            {
                paddingCharVisibility = value;
                OnPropertyChanged("PaddingCharVisibility");
            }
        }

        public Visibility TagVisibility
        {
            get
            {
                return tagVisibility;
            }
            set
            {
                tagVisibility = value;
                OnPropertyChanged("TagVisibility");
            }
        }

        public Visibility CharsetVisibility
        {
            get
            {
                return charsetVisibility;
            }
            set
            {
                charsetVisibility = value;
                OnPropertyChanged("CharsetVisibility");
            }
        }

        public Visibility DateFormatVisibility
        {
            get
            {
                return dateFormatVisibility;
            }
            set
            {
                dateFormatVisibility = value;
                OnPropertyChanged("DateFormatVisibility");
            }
        }

        public Visibility ZoneNibbleVisibility
        {
            get
            {
                return zoneNibbleVisibility;
            }
            set
            {
                zoneNibbleVisibility = value;
                OnPropertyChanged("ZoneNibbleVisibility");
            }
        }

        public Visibility DecimalFieldVisibility
        {
            get
            {
                return decimalFieldVisibility;
            }
            set
            {
                decimalFieldVisibility = value;
                OnPropertyChanged("DecimalFieldVisibility");
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
                OnPropertyChanged("Tag");
            }
        }

        /// <summary>
        /// Copied from the charset service on each read; the constructor uses the first entry as
        /// the default charset.
        /// </summary>
        public IList<string> CharsetNames
        {
            get
            {
                return new List<string>(charsetInfoService.CharsetNames);
            }
        }

        public bool IsCharsetEnabled
        {
            get
            {
                return charsetEnabled;
            }
            set
            {
                charsetEnabled = value;
                OnPropertyChanged("IsCharsetEnabled");
            }
        }

        public string Charset
        {
            get
            {
                return charset;
            }
            set
            {
                charset = value;
                OnPropertyChanged("Charset");
            }
        }

        public string DateFormat
        {
            get
            {
                return dateFormat;
            }
            set
            {
                dateFormat = value;
                OnPropertyChanged("DateFormat");
            }
        }

        public string[] DateFormatOptions
        {
            get
            {
                return DateFormatOption.Options;
            }
        }

        public int Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                OnPropertyChanged("Scale");
            }
        }

        [CustomValidation(typeof(NibbleValidator), "Validate")]
        public string ZoneNibble
        {
            get
            {
                return zoneNibble;
            }
            set
            {
                // NibbleValidator is skipped during construction, so a stored nibble value is
                // loaded without being checked; it is checked from the first edit onwards.
                if (initialized)
                {
                    ValidationUtil.ValidateProperty(this, value, "ZoneNibble");
                }
                zoneNibble = value;
                OnPropertyChanged("ZoneNibble");
            }
        }

        public IList<SignType> SignTypes
        {
            get
            {
                return new List<SignType>(SignType.Types);
            }
        }

        public int SignTypeIndex
        {
            get
            {
                return signTypeIndex;
            }
            set
            {
                signTypeIndex = value;
                OnPropertyChanged("SignTypeIndex");
                OnSignTypeIndexChanged();
            }
        }

        public bool IsNibbleEnabled
        {
            get
            {
                return nibbleEnabled;
            }
            set
            {
                nibbleEnabled = value;
                OnPropertyChanged("IsNibbleEnabled");
            }
        }

        [CustomValidation(typeof(NibbleValidator), "Validate")]
        public string PlusNibble
        {
            get
            {
                return plusNibble;
            }
            set
            {
                if (initialized)
                {
                    ValidationUtil.ValidateProperty(this, value, "PlusNibble");
                }
                plusNibble = value;
                OnPropertyChanged("PlusNibble");
            }
        }

        [CustomValidation(typeof(NibbleValidator), "Validate")]
        public string MinusNibble
        {
            get
            {
                return minusNibble;
            }
            set
            {
                if (initialized)
                {
                    ValidationUtil.ValidateProperty(this, value, "MinusNibble");
                }
                minusNibble = value;
                OnPropertyChanged("MinusNibble");
            }
        }
        #endregion

        #region ローカルメソッド
        // This method will be called when DataTypeIndex property has been changed
        private void OnDataTypeIndexChanged()
        {
            // The handler reads the new DataTypeIndex, so it has to run after the backing field
            // has been set.
            DataType selectedDataType = DataTypes[DataTypeIndex];

            // Each branch sets all five visibilities; a type that matches no branch leaves the
            // previous visibilities in place.
            if (selectedDataType == DataType.String)
            {
                TagVisibility = Visibility.Collapsed;
                CharsetVisibility = Visibility.Visible;
                DateFormatVisibility = Visibility.Collapsed;
                ZoneNibbleVisibility = Visibility.Collapsed;
                DecimalFieldVisibility = Visibility.Collapsed;
            }
            else if (selectedDataType == DataType.Numeric)
            {
                // Numeric shows none of the optional groups.
                TagVisibility = Visibility.Collapsed;
                CharsetVisibility = Visibility.Collapsed;
                DateFormatVisibility = Visibility.Collapsed;
                ZoneNibbleVisibility = Visibility.Collapsed;
                DecimalFieldVisibility = Visibility.Collapsed;
            }
            else if (selectedDataType == DataType.Date)
            {
                TagVisibility = Visibility.Collapsed;
                CharsetVisibility = Visibility.Collapsed;
                DateFormatVisibility = Visibility.Visible;
                ZoneNibbleVisibility = Visibility.Collapsed;
                DecimalFieldVisibility = Visibility.Collapsed;
            }
            else if (selectedDataType == DataType.Tag)
            {
                // Tag is the only type that shows two groups, the tag and the charset.
                TagVisibility = Visibility.Visible;
                CharsetVisibility = Visibility.Visible;
                DateFormatVisibility = Visibility.Collapsed;
                ZoneNibbleVisibility = Visibility.Collapsed;
                DecimalFieldVisibility = Visibility.Collapsed;
            }
            else if (selectedDataType == DataType.ZoneDecimal)
            {
                TagVisibility = Visibility.Collapsed;
                CharsetVisibility = Visibility.Collapsed;
                DateFormatVisibility = Visibility.Collapsed;
                // Only ZoneDecimal shows the zone nibble; both decimal types show the decimal
                // field group.
                ZoneNibbleVisibility = Visibility.Visible;
                DecimalFieldVisibility = Visibility.Visible;
            }
            else if (selectedDataType == DataType.PackedDecimal)
            {
                TagVisibility = Visibility.Collapsed;
                CharsetVisibility = Visibility.Collapsed;
                DateFormatVisibility = Visibility.Collapsed;
                ZoneNibbleVisibility = Visibility.Collapsed;
                DecimalFieldVisibility = Visibility.Visible;
            }

            // Validation runs after the visibilities change because OnValidationExecuted ignores
            // errors on fields that are hidden.
            if (initialized)
            {
                Validation.Validate();
            }
        }

        // This method will be called when SignTypeIndex property has been changed
        private void OnSignTypeIndexChanged()
        {
            // Nibble input is enabled for every sign type except None.
            IsNibbleEnabled = SignTypes[SignTypeIndex] != SignType.None;

            if (initialized)
            {
                Validation.Validate();
            }
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Name errors always block Finish; the nibble checks below count only while their
            // inputs are in use. For example, with PackedDecimal selected, a ZoneNibble error is
            // ignored because that field is collapsed.
            if (Validation.GetErrors("Name").Count > 0)
            {
                buttonModel.IsFinishEnabled = false;
            }
            else if ((ZoneNibbleVisibility == Visibility.Visible) &&
                (Validation.GetErrors("ZoneNibble").Count > 0))
            {
                buttonModel.IsFinishEnabled = false;
            }
            else if ((DecimalFieldVisibility == Visibility.Visible) && IsNibbleEnabled &&
                ((Validation.GetErrors("PlusNibble").Count > 0) ||
                (Validation.GetErrors("MinusNibble").Count > 0)))
            {
                // Plus and minus nibble errors block Finish only while the decimal group is
                // visible and a sign type other than None is selected.
                buttonModel.IsFinishEnabled = false;
            }
            else
            {
                buttonModel.IsFinishEnabled = true;
            }
        }

        /// <summary>
        /// Every property setter raises its change notification through this method;
        /// PropertyChanged starts as an empty delegate, so no null check is needed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
