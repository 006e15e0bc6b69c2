using System;
using System.Collections.ObjectModel;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	public class OpenIconPropertyArgs
	{
		private readonly IconViewModel icon;
		private readonly bool doubleClicked;

		public OpenIconPropertyArgs(IconViewModel icon, bool doubleClicked = false)
		{
			// Icon must not be null; the double-click flag defaults to false.
			Assert.NotNull(icon, "Icon");

			this.icon = icon;
			this.doubleClicked = doubleClicked;
		}

		/// <summary>
		/// Gets Icon.
		/// </summary>
		public IconViewModel Icon
		{
			get
			{
				return icon;
			}
		}

		/// <summary>
		/// Gets the status whether the icon is double clicked or not.
		/// </summary>
		public bool IsDoubleClicked
		{
			get
			{
				return doubleClicked;
			}
		}
	}

	/// <summary>
	/// The viewmodel class for an icon.
	/// </summary>
	public abstract class IconViewModel : DesignerBaseViewModel, IEditorItem, IDisposable
	{
		/// <summary>
		/// Property name for <see cref="IsSelected"/> property.
		/// This field is constant.
		/// </summary>
		public const string PropertyIsSelected = "IsSelected";

		/// <summary>
		/// The canvas which contains this icon.
		/// </summary>
		private readonly EditorCanvasViewModel editorCanvas;
		private readonly DataModel relatedModel;
		private readonly ObservableCollection<IMenuItemViewModel> commandItems = new ObservableCollection<IMenuItemViewModel>();

		/// <summary>
		/// The beginning position of the icon.
		/// </summary>
		private Point imagePosition = new Point();
		private Point position = new Point();
		private bool isSelected;

		/// <summary>
		/// Initializes a new instance of the <see cref="IconViewModel"/> class.
		/// </summary>
		/// <param name="designerContext">The designer's context.</param>
		/// <param name="relatedModel">The model which the icon binds to.</param>
		public IconViewModel(DesignerContext designerContext, DataModel relatedModel, EditorCanvasViewModel editorCanvas)
			: base(designerContext)
		{
			this.relatedModel = relatedModel;
			this.editorCanvas = editorCanvas;
		}

		#region Public Properties and Methods
		/// <summary>
		/// Implements <see cref="IDisposable.Dispose"/>.
		/// </summary>
		public void Dispose()
		{
			// Subclass cleanup runs before the menu items are cleared, so OnDisposed can still see
			// them.
			this.OnDisposed();
			commandItems.Clear();
			// No finalizer is declared here; this only matters for subclasses that add one.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets <see cref="EditorCanvas"/>.
		/// </summary>
		public EditorCanvasViewModel EditorCanvas
		{
			get
			{
				return editorCanvas;
			}
		}

		/// <summary>
		/// Gets DataModel.
		/// </summary>
		public DataModel RelatedModel
		{
			get
			{
				return relatedModel;
			}
		}

		/// <summary>
		/// Gets the collection of context menu for this icon.
		/// </summary>
		public ObservableCollection<IMenuItemViewModel> CommandItems
		{
			get
			{
				return commandItems;
			}
		}

		/// <summary>
		/// Gets or sets icon position.
		/// </summary>
		public virtual Point Position
		{
			get
			{
				return position;
			}

			set
			{
				// Raises the change notice on every set, even when the point is unchanged.
				position = value;
				NotifyPropertyChanged("Position");
			}
		}

		/// <summary>
		/// Gets or sets the icon's beginning position.
		/// </summary>
		public virtual Point ImagePosition
		{
			get
			{
				return imagePosition;
			}

			set
			{
				imagePosition = value;
				NotifyPropertyChanged("ImagePosition");
			}
		}

		/// <summary>
		/// Gets or sets a status whether the icon is selected or not.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}

			set
			{
				// Assigning the current value returns early, so bindings see no change notice.
				if (isSelected == value)
				{
					return;
				}

				isSelected = value;
				// Uses the public constant so listeners can match this property name without a
				// literal.
				this.NotifyPropertyChanged(PropertyIsSelected);
			}
		}

		/// <summary>
		/// Icons are copyable and removable unless a subclass overrides these.
		/// </summary>
		public virtual bool IsCopyale
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsRemovable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Icons report no unsaved changes and no tooltip unless a subclass overrides these.
		/// </summary>
		public virtual bool IsModified
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsTooltipVisible
		{
			get
			{
				return false;
			}
		}

		public virtual string TooltipText
		{
			get
			{
				// Empty by default, which fits with IsTooltipVisible being false by default.
				return "";
			}
		}

		/// <summary>
		/// Does nothing by default; subclasses override it to add entries to CommandItems.
		/// </summary>
		public virtual void AddGlobalSchemaMenuItems()
		{
		}
		#endregion

		#region Protected Member Methods
		/// <summary>
		/// Handle <see cref="IDisposable.Dispose"/> method.
		/// </summary>
		protected virtual void OnDisposed()
		{
		}
		#endregion
	}
}
