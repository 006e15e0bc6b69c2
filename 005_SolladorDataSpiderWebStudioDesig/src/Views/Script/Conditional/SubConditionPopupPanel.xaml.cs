/*
 * Closes the popup that hosts this panel when Enter is pressed. GetPopup climbs the Parent chain
 * until it reaches a Popup, so the panel must sit somewhere inside one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.Util;

using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional {
	public partial class SubConditionPopupPanel : UserControl {
				
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SubConditionPopupPanel() {
			InitializeComponent();
		}

		#region Event

		/// <summary>
		/// キーが押された時の処理
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Enter) {
				ClosePopup();
			}
		}

		#endregion
		#region Method

		private void ClosePopup() {
			Popup popup = GetPopup(this);
			popup.IsOpen = false;
		}

		/// <summary>
		/// Recursive: returns the element itself if it is a Popup, otherwise repeats the check on
		/// its parent.
		/// </summary>
		private Popup GetPopup(FrameworkElement element) {
			if (element is Popup) {
				return (Popup)element;
			} else {
				return GetPopup((FrameworkElement)element.Parent);
			}
		}

		#endregion
	}
}
