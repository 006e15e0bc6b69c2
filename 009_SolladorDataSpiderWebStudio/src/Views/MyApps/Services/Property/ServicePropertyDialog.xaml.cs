/*
 * Shows a modal property dialog for a single service. The first tab reuses the file property view
 * model, loaded from the service's jar path. The second tab gets a script info panel, built when
 * the dialog loads. The OK and Apply buttons go through ApplyChanges, and Cancel just closes. When
 * the window becomes Hidden, the Closed event reports the loaded file entry and whether any apply
 * happened, so the caller can decide whether to refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Infragistics.Controls.Interactions;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property
{
    public partial class ServicePropertyDialog : XamDialogWindow
    {
        private readonly StudioContext context;
        private readonly ServiceItem service;
        private readonly FilePropertyDialogModel viewModel;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// subscribes.
        /// </summary>
        public event EventHandler<FilePropertyClosedEventArgs> Closed = (sender, e) => { };

        /// <summary>
        /// Set by ApplyChanges and never reset, so Apply followed by Cancel still reports an update
        /// in Closed.
        /// </summary>
        private bool updated;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="context"></param>
        public ServicePropertyDialog(StudioContext context, ServiceItem service)
        {
            InitializeComponent();

            // Only context is checked here; it is later handed to the script info view model in
            // OnLoaded.
            Assert.NotNull(context, "StudioContext");

            this.context = context;
            this.service = service;
            this.viewModel = new FilePropertyDialogModel();

            this.Loaded += new RoutedEventHandler(OnLoaded);
            // OK passes true, so closing waits for the view model's Updated signal instead of
            // happening at once.
            this.ButtonPanel.OKButton.Click += (o, e) => { this.ApplyChanges(true); };
            this.ButtonPanel.CancelButton.Click += (o, e) => { this.Close(); };
            this.ButtonPanel.ApplyButton.Click += (o, e) => { this.ApplyChanges(false); };
            this.WindowStateChanged += new EventHandler<WindowStateChangedEventArgs>(OnWindowStateChanged);

            this.DataContext = viewModel;
        }

        /// <summary>
        /// 表示する
        /// </summary>
        /// <param name="owner"></param>
        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        /// <summary>
        /// 変更適用
        /// </summary>
        /// <param name="closing"></param>
        private void ApplyChanges(bool closing)
        {
            // The close handler is attached before UpdateChanges runs, so an Updated signal raised
            // during that call is still caught.
            if (closing)
                viewModel.Updated += (o, e) => { this.Close(); };
            viewModel.UpdateChanges();
            // Marks that an apply was requested, whether or not the update has finished by now.
            updated = true;
        }

        /// <summary>
        /// ロードされた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Fills the general tab from the service's jar file, using the large service icon
            // instead of the small list icon.
            viewModel.Initialize(service.JarFilePath, "/WebStudio.Studio;component/Images/Service.png");

            // 2番目のタブの内容をセットする
            TabItem item = (TabItem)TabControl.Items[1];
            // A new script info view model is built on every Loaded, keyed by the service name;
            // index 1 needs the XAML to define at least two tabs.
            ScriptInfoViewModel scriptInfoViewModel = new ScriptInfoViewModel(context, service.Name);
            item.Content = new ScriptInfoPanel() { DataContext = scriptInfoViewModel, Margin = new Thickness(5) };
        }

        /// <summary>
        /// ウィンドウの状態が変更された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            // Hidden is the only state treated as closing; Entry is null when the view model holds
            // no file info.
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
                Closed(this, new FilePropertyClosedEventArgs(viewModel.FileInfo != null ? viewModel.FileInfo.Entry : null, updated));
        }
    }
}
