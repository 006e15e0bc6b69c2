/*
 * Code-behind for the panel that shows the permission grid. It exposes the visibility of the
 * grid's execute column and a CanChangeMode dependency property that enables or disables the whole
 * grid.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SecurityInfoPanel : UserControl
    {
        public SecurityInfoPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 「実行」列の表示フラグを取得または設定します。
        /// </summary>
        /// <value>
        ///     <para><see cref="Visibility.Visible"/>: 表示</para>
        ///     <para><see cref="Visibility.Collapsed"/> : 非表示</para>
        /// </value>
        public Visibility CanExecuteColumnVisibillity
        {
            // Looks up the grid column keyed "CanExecute"; FilePropertyDialog collapses it when
            // the execute column should not be shown.
            get { return this.PermissionGrid.Columns["CanExecute"].Visibility; }
            set { this.PermissionGrid.Columns["CanExecute"].Visibility = value; }
        }

        /// <summary>
        /// 属性を変更できるかどうかを示す<see cref="bool"/>型の値を取得または設定します。
        /// </summary>
        /// <value>
        ///     <para><c>true</c> : 変更可能</para>
        ///     <para><c>false</c> : 変更不可</para>
        /// </value>
        public bool CanChangeMode
        {
            // Backed by CanChangeModeProperty, whose default is true; the change callback runs
            // only when the value actually changes, so the grid stays enabled until false is set.
            get { return (bool)GetValue(CanChangeModeProperty); }
            set { SetValue(CanChangeModeProperty, value); }
        }

        /// <summary>
        /// <see cref="CanChangeMode"/>が変更された場合のメソッドです。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCanChangeModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the panel instance is taken from the dependency object
            // argument.
            SecurityInfoPanel panel = (SecurityInfoPanel)d;
            // Disabling the grid as a whole blocks every permission checkbox at once, rather than
            // row by row.
            panel.PermissionGrid.IsEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// <see cref="CanChangeMode"/>の依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty CanChangeModeProperty =
            DependencyProperty.Register("CanChangeMode",
                                        typeof(bool),
                                        typeof(SecurityInfoPanel),
                                        new PropertyMetadata(true, OnCanChangeModeChanged));
    }
}
