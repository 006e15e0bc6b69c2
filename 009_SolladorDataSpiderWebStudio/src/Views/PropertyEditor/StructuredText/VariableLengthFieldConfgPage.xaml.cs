/*
 * Provides a single-page wizard that edits one variable-length StructuredField. The page creates
 * its view model from the field, binds it as DataContext, and calls Finish when the Finish button
 * is clicked. The view model keeps working copies of the name, data type index, tag and date
 * format; changes reach the field only in Finish, and a field opened in Add mode is also attached
 * to its parent container at that point. Every edit to the name text box triggers validation, and
 * its outcome turns the Finish button on or off through the shared ButtonModel. The chosen data
 * type decides whether the tag or date format inputs are visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	/// <summary>
	/// 可変長フィールドを設定する Wizard ページです。
	/// </summary>
	public partial class VariableLengthFieldConfgPage : WizardDialogPage
	{
		private readonly VariableLengthFieldConfigViewModel viewModel;

		/// <summary>
		/// <see cref="VariableLengthFieldConfgPage"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="configType"><see cref="ConfigType"/></param>
		/// <param name="field">可変長フィールド</param>
		/// <param name="buttonModel"><see cref="ButtonModel"/> のインスタンスです。</param>
		/// <param name="mode"><see cref="OperationMode"/></param>
		public VariableLengthFieldConfgPage(ConfigType configType, StructuredField field, ButtonModel buttonModel, OperationMode mode)
		{
			InitializeComponent();
			this.viewModel = new VariableLengthFieldConfigViewModel(configType, field, buttonModel, mode);
			this.DataContext = this.viewModel;
			// Finish is the only point where edits are written back, so closing the wizard any
			// other way leaves the field unchanged.
			this.FinishClicked += new System.EventHandler<CancelEventArgs>(VariableLengthFieldConfgPage_FinishClicked);
		}

		/// <summary>
		/// Wizard ダイアログのボタンを初期化します。
		/// </summary>
		public override void InitButtons()
		{
			// The wizard has only this one page, so Back and Next are hidden and only Finish and
			// Cancel remain.
			IsFinishEnabled = true;
			IsCancelEnabled = true;
			BackButtonVisibility = Visibility.Collapsed;
			NextButtonVisibility = Visibility.Collapsed;
		}

		/// <summary>
		/// FinishClicked イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">イベント データ</param>
		private void VariableLengthFieldConfgPage_FinishClicked(object sender, CancelEventArgs e)
		{
			this.viewModel.Finish();
		}

		/// <summary>
		/// 属性名テキスト ボックスの TextChanged イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">イベント データ</param>
		private void Name_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Validation runs on every text change, and its ValidationExecuted event then updates
			// whether Finish is enabled.
			this.viewModel.ValidationService.Validate();
		}
	}

	/// <summary>
	/// <see cref="VariableLengthFieldConfgPage"/> の ViewModel です。
	/// </summary>
	public class VariableLengthFieldConfigViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// 変更通知イベント
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Add means the field is new and must be added to its parent when Finish runs; any other
		/// value leaves the field where it is.
		/// </summary>
		private readonly ConfigType configType;
		private readonly StructuredField field;
		/// <summary>
		/// Shared with the wizard dialog, and used here only to enable or disable Finish.
		/// </summary>
		private readonly ButtonModel buttonModel;
		private readonly OperationMode mode;
		private readonly ValidationService validationService;
		private string name;
		private int dataTypeIndex;
		private Visibility tagVisibility;
		private Visibility dateFormatVisibility;
		private string tag;
		private string dateFormat;

		/// <summary>
		/// <see cref="VariableLengthFieldConfigViewModel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="configType"><see cref="ConfigType"/></param>
		/// <param name="field">可変長フィールド</param>
		/// <param name="buttonModel"><see cref="ButtonModel"/> のインスタンスです。</param>
		/// <param name="mode"><see cref="OperationMode"/></param>
		public VariableLengthFieldConfigViewModel(ConfigType configType, StructuredField field, ButtonModel buttonModel, OperationMode mode)
		{
			this.configType = configType;
			this.field = field;
			this.buttonModel = buttonModel;
			this.mode = mode;

			// The handler is attached before the properties below are assigned, so validations
			// triggered during setup already update the Finish button.
			this.validationService = new ValidationService();
			this.validationService.ValidationExecuted += new System.EventHandler(validationService_ValidationExecuted);

			// The values are assigned through the setters rather than the fields, so Name is
			// validated and DataTypeIndex computes the initial tag and date format visibility.
			this.Name = field.Name;
			this.DataTypeIndex = DataTypes.IndexOf(field.DataType);
			this.Tag = field.Tag;
			this.DateFormat = field.DateFormat;
		}

		/// <summary>
		/// 完了時の処理です。
		/// </summary>
		public void Finish()
		{
			this.field.Name = this.Name;
			// DataTypes builds a new list in the same order on each call, so the stored index
			// points to the same entry it was chosen from.
			this.field.DataType = this.DataTypes[this.DataTypeIndex];
			this.field.Tag = this.Tag;
			this.field.DateFormat = this.DateFormat;

			if (this.configType == ConfigType.Add)
			{
				// The field's Parent must already be set and must be an IFieldContainer before the
				// field is added to it.
				IFieldContainer parent = (IFieldContainer)this.field.Parent;
				parent.Add(this.field);
			}
		}

		/// <summary>
		/// 検証サービスを取得します。
		/// </summary>
		public ValidationService ValidationService
		{
			get
			{
				return this.validationService;
			}
		}

		/// <summary>
		/// バナーイメージの URI を取得します。
		/// </summary>
		public string BannerImageUri
		{
			get
			{
				// Fields created as Structured get one banner, and every other CreatedAs value
				// gets the constant variant.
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

		/// <summary>
		/// 属性名を取得または設定します。
		/// </summary>
		[System.ComponentModel.DataAnnotations.Required(ErrorMessageResourceType = typeof(Resources.PropertyEditor.StructuredText.StructuredTextStrings), ErrorMessageResourceName = "FieldNameRequiredErrorMessage")]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				// The Required attribute on this property is checked first, and then the name is
				// checked against sibling names; the value is stored and announced only after both
				// checks.
				ValidationUtil.ValidateProperty(this, value, "Name");

				// Check that duplicate name does not exist.
				StructuredTextUtil.ValidateNoDuplicateSiblingName(this.field, value);

				this.name = value;
				this.OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// サポートする DataType のリストを取得します。
		/// </summary>
		public IList<DataType> DataTypes
		{
			get
			{
				// Built on each call from DataType.VariableLengthTypes, so DataTypeIndex is a
				// position in this list.
				return new List<DataType>(DataType.VariableLengthTypes);
			}
		}

		/// <summary>
		/// DataType の Index を取得または設定します。
		/// </summary>
		public int DataTypeIndex
		{
			get
			{
				return this.dataTypeIndex;
			}
			set
			{
				// Setting the index notifies bindings and then recomputes which extra inputs are
				// visible.
				this.dataTypeIndex = value;
				this.OnPropertyChanged("DataTypeIndex");
				this.OnDataTypeIndexChanged();
			}
		}

		/// <summary>
		/// タグの表示/非表示を取得または設定します。
		/// </summary>
		public Visibility TagVisibility
		{
			get
			{
				return this.tagVisibility;
			}
			set
			{
				this.tagVisibility = value;
				this.OnPropertyChanged("TagVisibility");
			}
		}

		/// <summary>
		/// 日付フォーマットの表示/非表示を取得または設定します。
		/// </summary>
		public Visibility DateFormatVisibility
		{
			get
			{
				return this.dateFormatVisibility;
			}
			set
			{
				this.dateFormatVisibility = value;
				this.OnPropertyChanged("DateFormatVisibility");
			}
		}

		/// <summary>
		/// タグを取得または設定します。
		/// </summary>
		public string Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
				this.OnPropertyChanged("Tag");
			}
		}

		/// <summary>
		/// 日付フォーマットを取得または設定します。
		/// </summary>
		public string DateFormat
		{
			get
			{
				return this.dateFormat;
			}
			set
			{
				this.dateFormat = value;
				this.OnPropertyChanged("DateFormat");
			}
		}

		/// <summary>
		/// 日付フォーマットオプションを取得します。
		/// </summary>
		public string[] DateFormatOptions
		{
			get
			{
				return DateFormatOption.Options;
			}
		}

		/// <summary>
		/// DataTypeIndex プロパティが変更されたときの処理です。
		/// </summary>
		private void OnDataTypeIndexChanged()
		{
			// String and Numeric hide both extra inputs, Date shows only the date format, and Tag
			// shows only the tag. Any other type leaves both visibilities unchanged.
			DataType dataType = this.DataTypes[this.DataTypeIndex];
			if (dataType == DataType.String)
			{
				this.TagVisibility = Visibility.Collapsed;
				this.DateFormatVisibility = Visibility.Collapsed;
			}
			else if (dataType == DataType.Numeric)
			{
				this.TagVisibility = Visibility.Collapsed;
				this.DateFormatVisibility = Visibility.Collapsed;
			}
			else if (dataType == DataType.Date)
			{
				this.TagVisibility = Visibility.Collapsed;
				this.DateFormatVisibility = Visibility.Visible;
			}
			else if (dataType == DataType.Tag)
			{
				this.TagVisibility = Visibility.Visible;
				this.DateFormatVisibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// 検証完了イベントを処理します。
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">イベント データ</param>
		private void validationService_ValidationExecuted(object sender, System.EventArgs e)
		{
			// Only errors recorded for Name affect Finish; as an example, no Name errors enables
			// Finish, and one or more disables it.
			this.buttonModel.IsFinishEnabled = this.validationService.GetErrors("Name").Count == 0;
		}

		/// <summary>
		/// プロパティ変更を通知します。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Wizard ダイアログの EventArgs です。
	/// </summary>
	public class WizardEventArgs : System.EventArgs
	{
		/// <summary>
		/// Holds a wizard outcome together with the TreeProperty it applies to, and both are fixed
		/// when the object is built.
		/// </summary>
		private readonly WizardResult result;
		private readonly Models.Properties.TreeProperty property;

		/// <summary>
		/// <see cref="WizardEventArgs"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="result"><see cref="WizardResult"/></param>
		/// <param name="property"><see cref="Models.Properties.TreeProperty"/></param>
		public WizardEventArgs(WizardResult result, Models.Properties.TreeProperty property)
		{
			this.result = result;
			this.property = property;
		}

		/// <summary>
		/// Wizard の設定結果を取得します。
		/// </summary>
		public WizardResult Result
		{
			get
			{
				return this.result;
			}
		}

		/// <summary>
		/// プロパティを取得します。
		/// </summary>
		public Models.Properties.TreeProperty Property
		{
			get
			{
				return this.property;
			}
		}
	}
}
