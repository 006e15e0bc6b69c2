using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Infragistics.Controls.Layouts.Primitives
{
	/// <summary>
	/// Represents a type of <see cref="Button"/> that displayed in the <see cref="XamDockManager"/> panes.
	/// </summary>
	
	public class PaneButton : Button
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PaneButton"/> class.
		/// </summary>
		public PaneButton()
			: base()
		{
			// No Visibility change event is used. LayoutUpdated compares the current value against
			// the last seen one instead.
			LayoutUpdated += new EventHandler(PaneButton_LayoutUpdated);
			_currentVisibility = Visibility.Visible;
		}

		#endregion

        private Visibility _currentVisibility;
        private MouseEventArgs _lastMouseEventArgs;

		#region Methods

		#region Private Methods

		#region OnVisibilityChanged

		/// <summary>
		/// Method to be executed when the <see cref="Visibility"/> property changes.
		/// </summary>
		protected virtual void OnVisibilityChanged()
		{
            // A button hidden under the pointer gets no MouseLeave, so the state is reset and the
            // last mouse move is replayed as a leave.
            VisualStateManager.GoToState(this, "Normal", false);

            if (_lastMouseEventArgs != null)
                this.OnMouseLeave(_lastMouseEventArgs);
		} 

		#endregion // OnVisibilityChanged

		#endregion // Private Methods

		#endregion // Methods

        #region Mouse Event Overrides
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Kept only so OnVisibilityChanged can replay it as a leave.
            _lastMouseEventArgs = e;
        } 
        #endregion

		#region Event Handlers

		#region PaneButton_LayoutUpdated

		private void PaneButton_LayoutUpdated(object sender, EventArgs e)
		{
			if (_currentVisibility != Visibility)
			{
				_currentVisibility = Visibility;
				OnVisibilityChanged();
			}
		}

		#endregion // PaneButton_LayoutUpdated

		#endregion // Event Handlers
	}
}
