/*
 * Wraps the EditorCombo drop-down and exposes its open state as IsPopupOpen. Setting it to false
 * raises Closed, including when the popup closes on its own through Popup_Closed. Popup_Opened
 * gives the popup the editor's DataContext, so its contents bind to the same sub-condition.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
    public partial class SubConditionEditor : UserControl
    {
        public event EventHandler Closed;
        public SubConditionEditor()
        {
            // Required to initialize variables
            InitializeComponent();
        }

		/// <summary>
		/// ドロップダウンが開いているかどうか
		/// </summary>
        public bool IsPopupOpen
        {
            get
            {
                return EditorCombo.IsDropDownOpen;
            }
            set
            {
				EditorCombo.IsDropDownOpen = value;

                // Closed is raised on every assignment of false, even when the drop-down was
                // already closed.
                if (value == false && Closed != null)
                    Closed(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// ポップアップを開いた時の処理
		/// </summary>
		private void Popup_Opened(object sender, EventArgs e) {
			var popup = (Popup)sender;
			popup.DataContext = DataContext;
		}

		/// <summary>
		/// ポップアップを閉じた時の処理
		/// </summary>
		void Popup_Closed(object sender, EventArgs e)
        {
            // Routes through the setter so listeners receive Closed.
            IsPopupOpen = false;
        }
    }
}
