/*
 * A password entry control whose Length property stores the value and also passes it to the
 * PasswordBox as its maximum number of characters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor {
	public partial class PasswordFillin : UserControl {
		private int length;

		public PasswordFillin() {
			this.InitializeComponent();
		}

		public int Length {
			get {
				return this.length;
			}
			set {
				this.length = value;
				this.PasswordBox.MaxLength = value;
			}
		}
	}
}
