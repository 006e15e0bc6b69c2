/*
 * A text-entry control whose TextBox can be made taller by dragging with the left mouse button
 * while IsResizable is true. The constructor measures a one-character TextBlock to get the height
 * of one text line, and LineHeight scales that by Rows. A drag runs down, move, up: the press
 * records the pointer's Y and captures the mouse, each move grows the box by the pointer's travel,
 * and the release ends the capture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor {
	public partial class MultipleLineFillin : UserControl {
		private readonly double lineHeight;
		private int length;
		private int rows;

		private double mouseVerticalPosition;
		private bool isMouseCaptured;
		private bool isResizable;

		public MultipleLineFillin() {
			this.InitializeComponent();
			TextBlock tb = new TextBlock() { Text =  "I" };

			tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// Measured with unlimited space, so DesiredSize.Height is the natural height of one
			// line for a TextBlock with default settings.
			lineHeight = (tb.DesiredSize.Height);

			this.LayoutRoot.MouseLeftButtonDown += LayoutRoot_MouseLeftButtonDown;
			this.LayoutRoot.MouseLeftButtonUp += LayoutRoot_MouseLeftButtonUp;
			this.LayoutRoot.MouseMove += LayoutRoot_MouseMove;

		}

		public int Length {
			get {
				return this.length;
			}
			set {
				this.length = value;
				this.TextBox.MaxLength = value;
			}
		}

		public int Rows {
			get {
				return this.rows;
			}
			set {
				this.rows = value;
			}
		}

		public double LineHeight {
			get {
				// With a measured line of 16, Rows = 3, padding 2+2 and border 1+1, this gives
				// 16*3+4+2 = 54.
				return (lineHeight) * rows + TextBox.Padding.Top + TextBox.Padding.Bottom + TextBox.BorderThickness.Top + TextBox.BorderThickness.Bottom;
			}
		}

		public bool IsResizable {
			get {
				return isResizable;
			}
			set {
				this.isResizable = value;
			}
		}

		void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (!this.IsResizable) {
				return;
			}
			this.mouseVerticalPosition = e.GetPosition(null).Y;
			this.isMouseCaptured = true;
			this.LayoutRoot.CaptureMouse();
		}

		void LayoutRoot_MouseMove(object sender, MouseEventArgs e) {
			if (!this.IsResizable) {
				return;
			}
			if (this.isMouseCaptured) {
				double height, newHeight, oldHeight;
				height = (e.GetPosition(null).Y - mouseVerticalPosition);
				newHeight = (TextBox.ActualHeight + height);
				// Height of a one-line box; a drag can shrink the box, but moves that would leave
				// it at or below one line are ignored.
				oldHeight = lineHeight + TextBox.Padding.Top + TextBox.Padding.Bottom + TextBox.BorderThickness.Top + TextBox.BorderThickness.Bottom;

				if (oldHeight < newHeight) {
					this.TextBox.Height = newHeight;
				}
				// Reset on each move so the next step adds only the travel since this event, not
				// since the press.
				this.mouseVerticalPosition = e.GetPosition(null).Y;
			}
		}

		void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			if (!this.IsResizable) {
				return;
			}
			this.isMouseCaptured = false;
			this.LayoutRoot.ReleaseMouseCapture();
			this.mouseVerticalPosition = -1;

		}
	}
}
