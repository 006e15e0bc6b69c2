using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Infragistics.Controls.Layouts.Primitives
{
	/// <summary>
	/// A UI element that is associated with a drop-point for an element that can be docked within the <see cref="XamDockManager"/>.
	/// </summary>
	
	public class DockTypeIndicator : ContentControl, IProvideDockType
	{

		#region Constructors

		public DockTypeIndicator()
		{
			DefaultStyleKey = typeof(DockTypeIndicator);

		}

		#endregion // Constructors

		#region Properties

		#region DockType

		/// <summary>
		/// Identifies the <see cref="DockType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DockTypeProperty =
			DependencyProperty.Register("DockType", typeof(DockType?), typeof(DockTypeIndicator), 
				new PropertyMetadata(new PropertyChangedCallback(DockTypeChanged)));

		/// <summary>
		/// Gets/sets the dock type of this indicator.
		/// </summary>
		public DockType? DockType
		{
			get
			{
				return (DockType?)GetValue(DockTypeProperty);
			}
			set
			{
				this.SetValue(DockTypeProperty, value);
			}
		}

		private static void DockTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
		}

		#endregion // DockType

		#endregion // Properties

		#region IProvideDockType Members

		/// <summary>
		/// Drop targets in the dock indicator belong to no pane, so there is no owner pane and the
		/// insert index is always 0.
		/// </summary>
		PaneBase IProvideDockType.OwnerPane
		{
			get { return null; }
		}

		void IProvideDockType.OnMouseEnterDockType()
		{
			// "MouseOver" and "Normal" must exist as visual states in the template. The change is
			// applied without transition animations.
			VisualStateManager.GoToState(this, "MouseOver", false);
		}

		void IProvideDockType.OnMouseLeaveDockType()
		{
			VisualStateManager.GoToState(this, "Normal", false);
		}

		int IProvideDockType.InsertIndex
		{
			get { return 0; }
		}



		#endregion
    }
}
