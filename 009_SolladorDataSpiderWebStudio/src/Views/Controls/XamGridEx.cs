using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.Controls {

    /// <summary>
    /// 기존의 {@link XamGrid}에 다음과 같은 기능을 추가해준다.
    /// <ul>
    /// <li>{@link #XamGridRowsManager}에 접근할 수 있는 method 제공 => XamGrid.RowsManager가 protected라서 필요!!
    /// <li>disable 시 회색처리 => opacity를 조절하여 disable 처리
    /// </ul>
    /// </summary>
    public class XamGridEx : XamGrid {

        public XamGridEx() {
            IsEnabledChanged += OnIsEnabledChanged;
        }

        /// <summary>
        /// Exposes RowsManager, which XamGrid keeps protected.
        /// </summary>
        public XamGridRowsManager XamGridRowsManager {
            get {
                return RowsManager;
            }
        }

        /// <summary>
        /// A disabled grid is shown greyed by lowering the panel opacity to 0.6.
        /// </summary>
        private void OnIsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            if (IsEnabled) {
                Panel.Opacity = 1.0;
            } else {
                Panel.Opacity = 0.6;
            }
        }

    }

}
