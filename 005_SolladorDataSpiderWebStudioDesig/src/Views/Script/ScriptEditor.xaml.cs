/*
 * Hosts the script canvas as an editor. Activate defers canvas initialization and focus to the
 * dispatcher, a right-click selects the clicked element unless it is already selected, and Dispose
 * releases the canvas once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public partial class ScriptEditor : UserControl, IEditor
    {
        public ScriptEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// エディタが保持するキャンバスを取得します。
        /// </summary>
        public EditorCanvas Canvas
        {
            get { return scriptCanvas; }
        }

        public IEditorViewModel ViewModel
        {
            get { return this.CastDataContext<IEditorViewModel>(); }
        }

        public void Activate()
        {
            if (Canvas != null)
            {
                // BeginInvoke queues the work to run later on the dispatcher instead of inside the
                // Activate call.
                this.Dispatcher.BeginInvoke(() =>
                {
                    Canvas.InitCanvas();
                    Canvas.Focus();
                });
            }
        }

        /// <summary>
        /// Model を右クリックした際の選択イベントをハンドリングします。
        /// </summary>
        private void HandleMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // すでに選択済みのものは除外
            if (Canvas.IsSelected(sender)) return;

            Canvas.Select((FrameworkElement)sender);
        }

        #region IDisposable の実装

        private bool disposed;

        public void Dispose()
        {
            // Repeated calls return early, so the canvas is disposed at most once.
            if (disposed) return;

            Canvas.Dispose();

            GC.SuppressFinalize(this);

            disposed = true;
        }

        #endregion
    }
}
