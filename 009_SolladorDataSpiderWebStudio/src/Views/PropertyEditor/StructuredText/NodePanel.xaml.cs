/*
 * Code-behind for a panel that draws one structured text node as either an input item or an output
 * item. The IsOutput dependency property decides which of two borders is visible, and its change
 * callback switches them. DropPosition marks where a dragged node would land by restyling
 * whichever border is active. The displayed node comes from DataContext.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Sollador.DataSpider.WebStudio.Views.Controls;

    /// <summary>構造テキスト定義の入力ノードと出力ノードの表現ノードパネルです。</summary>
    public partial class NodePanel
    {

        /// <summary>入出力依存プロパティ。</summary>
        /// <remarks>true: 出力ノード、false: 入力ノード。</remarks>
        public static readonly DependencyProperty IsOutputProperty = DependencyProperty.Register("IsOutput", typeof(bool), typeof(NodePanel), new PropertyMetadata(OnIsOutputChanged));

        /// <summary>ドロップ位置。</summary>
        private DropPosition dropPosition;
        
        /// <summary>初期化します。</summary>
        public NodePanel()
        {
            InitializeComponent();

            // The constructor has to set the input layout itself. The change callback fires only
            // when IsOutput changes, and the property's default is false, so without this call a
            // panel that stays an input would never have its borders set.
            InitNodePanel(this, false);
        }

        /// <summary>入出力プロパティの取得または設定をします。</summary>
        /// <value>入出力プロパティ。</value>
        public bool IsOutput
        {
            get { return (bool)base.GetValue(IsOutputProperty); }
            set { base.SetValue(IsOutputProperty, value); }
        }

        /// <summary>ノードの取得をします。</summary>
        /// <value>ノード。</value>
        public ITreeNode Node
        {
            // The cast throws InvalidCastException if DataContext holds anything other than an
            // ITreeNode. A null DataContext yields null.
            get { return (ITreeNode) base.DataContext; }
        }
        
        /// <summary>ドロップ位置の取得又は設定をします。</summary>
        /// <value>ドロップ位置。</value>
        public DropPosition DropPosition
        {
            get
            {
                return this.dropPosition;
            }

            set
            {
                this.dropPosition = value;

                // Every assignment redraws the indicator, even when the value is unchanged.
                this.ShowIndicator();
            }
        }

        /// <summary>当該パネルのボーダーを取得します。</summary>
        /// <value>当該パネルのボーダー。</value>
        private Border Border
        {
            get
            {
                // The border is chosen on each access, so indicators always go on the border that
                // is currently visible.
                if (IsOutput)
                    return this.OutputItemBorder;
                return this.InputItemBorder;
            }
        }

        /// <summary>ドロップ位置を表示します。</summary>
        private void ShowIndicator()
        {
            switch (this.DropPosition)
            {
                case DropPosition.None:
                    this.Border.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.Border.Padding = new Thickness(0, 0, 0, 0);
                    this.Border.CornerRadius = new CornerRadius(0.0);
                    break;

                // Before draws a 1-pixel top line, After a 1-pixel bottom line, and Into a full
                // 1-pixel frame with 2-pixel corners. Each adds 2 pixels of padding on the same
                // sides, and None clears all three settings.
                case DropPosition.Before:
                    this.Border.BorderThickness = new Thickness(0, 1, 0, 0);
                    this.Border.Padding = new Thickness(0, 2, 0, 0);
                    this.Border.CornerRadius = new CornerRadius(0.0);
                    break;

                case DropPosition.Into:
                    this.Border.BorderThickness = new Thickness(1, 1, 1, 1);
                    this.Border.Padding = new Thickness(2, 2, 2, 2);
                    this.Border.CornerRadius = new CornerRadius(2.0);
                    break;

                case DropPosition.After:
                    this.Border.BorderThickness = new Thickness(0, 0, 0, 1);
                    this.Border.Padding = new Thickness(0, 0, 0, 2);
                    this.Border.CornerRadius = new CornerRadius(0.0);
                    break;

                default:
                    // Any value not listed above throws ArgumentException.
                    throw new ArgumentException(string.Format("Unknown DropPosition: {0}", this.dropPosition));
            }
        }

        /// <summary>入出力プロパティを変更します。</summary>
        /// <param name="d">依存プロパティが添付されたオブジェクト。</param>
        /// <param name="e">イベント データ。</param>
        private static void OnIsOutputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool isOutput = (bool) e.NewValue;
            NodePanel nodePanel = (NodePanel) d;
            // The new value is applied right away, so switching IsOutput after construction swaps
            // the visible border.
            InitNodePanel(nodePanel, isOutput);
        }

        /// <summary>ノードパネルを初期化します。</summary>
        /// <param name="nodePanel">ノードパネル。</param>
        /// <param name="isOutput">入出力プロパティ。</param>
        private static void InitNodePanel(NodePanel nodePanel, bool isOutput)
        {
            if (isOutput)
            {
                nodePanel.InputItemBorder.Visibility = Visibility.Collapsed;
                nodePanel.OutputItemBorder.Visibility = Visibility.Visible;
            }
            else
            {
                nodePanel.InputItemBorder.Visibility = Visibility.Visible;
                nodePanel.OutputItemBorder.Visibility = Visibility.Collapsed;
            }
        }
    }
}
