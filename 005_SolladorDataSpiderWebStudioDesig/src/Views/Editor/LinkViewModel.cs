/*
 * Holds the state behind a drawn link: the related DataModel, the two editor items it joins, its
 * stroke brush and thickness, its selection and its context menu items. Setters raise
 * PropertyChanged so a bound view can follow. Dispose clears the menu items, detaches listeners
 * and then calls the OnDispose hook.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	/// <summary>
	/// <see cref="LinkViewModel"/>
	/// </summary>
	public class LinkViewModel : IEditorItem, LinkItem, IDisposable, INotifyPropertyChanged
	{
		/// <summary>
		/// Starts with an empty handler so NotifyPropertyChanged can raise it without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {  };		

		public const string PropertyIsSelected = "IsSelected";

		private readonly Sollador.DataSpider.Framework.DataObjects.DataModel relatedModel;
		private readonly IEditorItem linkFrom, linkTo;
		
		private Brush stroke = Link.DefaultNormalStroke;
		private double strokeThickness = Link.DefaultStrokeThickness;
		private readonly ObservableCollection<IMenuItemViewModel> commandItems = new ObservableCollection<IMenuItemViewModel>();
		private bool isSelected;


		public LinkViewModel(Sollador.DataSpider.Framework.DataObjects.DataModel relatedModel, IEditorItem linkFrom, IEditorItem linkTo)
		{
			this.relatedModel = relatedModel;
			this.linkFrom = linkFrom;
			this.linkTo = linkTo;
		}

		public void Dispose()
		{
			this.commandItems.Clear();
			// Replacing the handler drops every subscriber, so bound views stop receiving updates
			// from this object.
			this.PropertyChanged = (sender, e) => {  };		

			// Runs after the collection is cleared and the listeners are detached, so a subclass
			// override sees an empty CommandItems.
			this.OnDispose();

			GC.SuppressFinalize(this);
		}

		protected virtual void OnDispose()
		{
		}


		/// <summary>
		/// <see cref="LinkItem.RelatedModel"/>
		/// </summary>
		public Sollador.DataSpider.Framework.DataObjects.DataModel RelatedModel
		{
			get { return this.relatedModel; }
		}

		/// <summary>
		/// <see cref="LinkItem.LinkFrom"/>
		/// </summary>
		public IEditorItem LinkFrom
		{
			get { return this.linkFrom; }
		}

		/// <summary>
		/// <see cref="LinkItem.LinkTo"/>
		/// </summary>
		public IEditorItem LinkTo
		{
			get { return this.linkTo; }
		}

		public virtual Brush NormalStroke
		{
			get { return this.stroke; }
			// Raises PropertyChanged on every assignment, even when the value is unchanged, unlike
			// IsSelected.
			set
			{
				this.stroke = value;
				NotifyPropertyChanged("NormalStroke");
			}
		}

		public double StrokeThickness
		{
			get { return strokeThickness; }
			set
			{
				this.strokeThickness = value;
				NotifyPropertyChanged("StrokeThickness");
			}
		}

		/// <summary>
		/// <see cref="IEditorItem.IsSelected"/>
		/// </summary>
		public bool IsSelected
		{
			get { return this.isSelected; }
			set
			{
				// Setting the same value again raises no notification.
				if (this.isSelected == value) return;

				this.isSelected = value;
				NotifyPropertyChanged(PropertyIsSelected);
			}
		}

		/// <summary>
		/// <see cref="LinkItem.IsRemovable"/>
		/// </summary>
		public virtual bool IsRemovable
		{
			// Always true here; subclasses can override it.
			get { return true; }
		}

		/// <summary>
		/// From and To return the same objects as LinkFrom and LinkTo, typed as object.
		/// </summary>
		public object From
		{
			get { return this.LinkFrom; }
		}

		public object To
		{
			get { return this.LinkTo; }
		}

		public ObservableCollection<IMenuItemViewModel> CommandItems
		{
			get { return this.commandItems; }
		}

		protected void NotifyPropertyChanged(string property)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
	}
}
