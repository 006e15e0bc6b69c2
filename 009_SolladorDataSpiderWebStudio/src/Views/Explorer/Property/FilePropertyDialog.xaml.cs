/*
 * Code-behind for the file property dialog. It creates a FilePropertyDialogModel as the data
 * context, starts loading the file's data once the window is loaded, and wires the OK, Cancel and
 * Apply buttons. OK and Apply both push changes through the model, and OK also closes the window
 * once the model reports that the update finished. When the window becomes hidden, the Closed
 * event reports the shown entry and whether any apply was requested.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System.Windows;
    using System.Windows.Controls;
    using Infragistics.Controls.Interactions;
    using Sollador.DataSpider.WebStudio.Views.Controls;

    /// <summary>
    /// ファイルの属性情報を表示するダイアログ。
    /// </summary>
    public partial class FilePropertyDialog : XamDialogWindow
    {
        /// <summary>
        /// <see cref="FilePropertyDialog"/>が閉じられた際に発生するイベント。
        /// </summary>
        public event FilePropertyDialogClosedEventHandler Closed = delegate { };

        private FilePropertyDialogModel model;
        private bool updated;

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="path">属性を表示するファイルの絶対パス</param>
        public FilePropertyDialog(string path)
            : this(path, null, true)
        {
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="path">属性を表示するファイルの絶対パス</param>
        /// <param name="imageUri">アイコン画像のURI</param>
        /// <param name="showCanExecuteColumn">「実行」列を表示する場合は<c>true</c></param>
        public FilePropertyDialog(string path, string imageUri, bool showCanExecuteColumn)
        {
            // Runs first because SecurityInfoPanel and ButtonPanel are created from the XAML and
            // are used below.
            this.InitializeComponent();

            if (string.IsNullOrEmpty(path)) throw new System.ArgumentException("Path is null or empty.");

            if (!showCanExecuteColumn)
            {
                this.SecurityInfoPanel.CanExecuteColumnVisibillity = Visibility.Collapsed;
            }

            this.model = new FilePropertyDialogModel();
            // Loading is deferred to Loaded, so the asynchronous service calls start only after
            // the dialog is shown.
            this.Loaded += (o, e) => this.model.Initialize(path, imageUri);
            this.ButtonPanel.OKButton.Click += (o, e) => this.ApplyChanges(true);
            this.ButtonPanel.CancelButton.Click += (o, e) => this.Close();
            this.ButtonPanel.ApplyButton.Click += (o, e) => this.ApplyChanges(false);

            this.DataContext = this.model;
        }

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="owner"></param>
        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void ApplyChanges(bool closing)
        {
            if (closing)
            {
                // The close is tied to the model's Updated event, so the window stays open until
                // the change callback has rebuilt FileInfo.
                this.model.Updated += (o, e) => this.Close();
            }
            model.UpdateChanges();
            // This flag is set when an apply is requested, before the asynchronous result arrives.
            updated = true;
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                // FileInfo is null if the entry never finished loading, and in that case the event
                // carries a null Entry.
                this.Closed(this, new FilePropertyClosedEventArgs(model.FileInfo != null ? model.FileInfo.Entry : null, updated));
            }
        }
    }
}
