/*
 * Drives a single-page export step in which the user picks a destination path and the current
 * structured text definition is written there through StructuredTextDefinitionManager. Declarative
 * checks on Path run through a ValidationService, whose ValidationExecuted event starts an
 * asynchronous file system check of the path. That check reports through INotifyDataErrorInfo by
 * setting ErrorMessage. OnValidationCompleted then combines both error sources to drive the shared
 * ButtonModel's Finish state and IsPreviewEnabled. Finish passes the stored path to the manager
 * and raises ExportCompleted from its completion callback.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// エクスポート用の ViewModel です。
    /// </summary>
    public class ExportViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
         #region フィールド
        /// <summary>
        /// Taken from the studio service registry in the constructor and used only by ValidatePath
        /// to probe the chosen path.
        /// </summary>
        private readonly IFileSystemService fileSystemService;
        private readonly ValidationService validationService;
        private readonly StructuredTextType type;
        private readonly OperationMode operation;
        /// <summary>
        /// Handed unchanged to the export call in Finish; this class never reads it.
        /// </summary>
        private readonly TreeProperty treeProperty;
        /// <summary>
        /// Wizard button state shared with the hosting dialog; this class writes its Finish flag
        /// and hides its Back and Next buttons.
        /// </summary>
        private readonly ButtonModel buttonModel;

        private string path;
        /// <summary>
        /// The only source of this class's own INotifyDataErrorInfo errors, filled by the file
        /// system check rather than by attribute validation.
        /// </summary>
        private string errorMessage;
        private bool previewEnabled;
        #endregion

        #region イベント
        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        /// <summary>
        /// エクスポート完了時に実行されるイベントです。
        /// </summary>
        public event EventHandler ExportCompleted = delegate { };
        #endregion

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="type">構成定義の種類</param>
        /// <param name="operation">操作モード</param>
        /// <param name="treeProperty">ツリーのプロパティ</param>
        /// <param name="buttonModel">ボタンモデル</param>
        public ExportViewModel(StructuredTextType type, OperationMode operation, TreeProperty treeProperty, ButtonModel buttonModel)
        {
            // Only buttonModel is asserted, because the constructor writes to it at once; the
            // other arguments are just stored.
            Assert.NotNull(buttonModel, "ButtonModel");

            this.type = type;
            this.operation = operation;
            this.treeProperty = treeProperty;
            this.buttonModel = buttonModel;

            // Collapses Back and Next because the export has no further page, leaving Finish as
            // the way to proceed.
            this.buttonModel.NextButtonVisibility = System.Windows.Visibility.Collapsed;
            this.buttonModel.BackButtonVisibility = System.Windows.Visibility.Collapsed;

            this.fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();

            // Subscribing here means every validation run on this instance ends in
            // OnValidationExecuted, which updates the Finish and preview state.
            this.validationService = new ValidationService();
            this.validationService.ValidationExecuted += OnValidationExecuted;
        }

        #region プロパティ
        /// <summary>
        /// The Required rule is read when the setter calls ValidationUtil.ValidateProperty; its
        /// message comes from the resource string named here.
        /// </summary>
        [Required(
            ErrorMessageResourceType = typeof(StructuredTextStrings),
            ErrorMessageResourceName = "SpecifyExportingFileRequiredErrorMessage")]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                // The value is checked before it is stored, so the field changes only after the
                // declarative rules have been evaluated.
                ValidationUtil.ValidateProperty(this, value, "Path");
                path = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Path"));
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                // The notification names Path, not ErrorMessage, because file system errors are
                // shown on the Path binding.
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Path"));
            }
        }

        public bool IsPreviewEnabled
        {
            get
            {
                return previewEnabled;
            }
            set
            {
                previewEnabled = value;
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsPreviewEnabled"));
            }
        }

        /// <summary>
        /// プロパティの値を検証するのに使用される、ValidationService のインスタンスを取得します。
        /// </summary>
        public ValidationService ValidationService
        {
            get { return validationService; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// The requested property name is ignored, so the single stored message is returned for any
        /// property whenever HasErrors is true.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
            {
                yield return errorMessage;
            }
        }

        public bool HasErrors
        {
            // A null or empty message both count as no error, so setting ErrorMessage to null
            // clears the error state.
            get { return !string.IsNullOrEmpty(errorMessage); }
        }

        public void Finish()
        {
            // The export works on the path field as it stands at call time; ExportCompleted fires
            // only when the manager invokes the callback.
            StructuredTextDefinitionManager.Instance.Export(
                this.type,
                this.operation,
                this.path,
                this.treeProperty,
                () => ExportCompleted(this, EventArgs.Empty));
        }

        private void ValidatePath()
        {
            // Both probes are callback based, so the error message and button state are updated
            // when the file system service answers, not when this method returns.
            this.fileSystemService.Exists(this.path, (p, exists) =>
            {
                if (exists)
                {
                    this.fileSystemService.GetEntry(this.path, entry =>
                    {
                        // An existing directory cannot be the export target, so it sets the folder
                        // error and leaves Finish and preview disabled.
                        if (entry is Directory)
                        {
                            this.ErrorMessage = StructuredTextStrings.SpecifyExportingFileIsFolderErrorMessage;
                            OnValidationCompleted(false);
                        }
                        else
                        {
                            this.ErrorMessage = null;
                            OnValidationCompleted(true);
                        }
                    });
                }
                this.ErrorMessage = null;
                OnValidationCompleted(false);
            });
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Clears the previous file system error first, so that an earlier folder error does
            // not persist into this round.
            this.ErrorMessage = null;
            if (!this.validationService.HasErrors)
            {
                // The file system is probed only once the attribute rules pass, so an empty or
                // invalid path never reaches the service.
                ValidatePath();
            }
            else
            {
                OnValidationCompleted(false);
            }
        }
        
        /// <summary>
        /// The preview argument can only turn preview off, never on: with preview true and no
        /// errors, IsPreviewEnabled becomes true; with preview false it is false whatever the
        /// errors.
        /// </summary>
        private void OnValidationCompleted(bool preview)
        {
            // Finish requires both the attribute rules and the file system check to be free of
            // errors.
            bool valid = !this.validationService.HasErrors && !this.HasErrors;
            this.buttonModel.IsFinishEnabled = valid;
            IsPreviewEnabled = !preview ? false : valid;
        }
        #endregion
    }
}
