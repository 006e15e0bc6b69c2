/*
 * Represents a subcategory node in the palette tree. Being a PaletteItemViewModel itself, it sits
 * in a category's Items next to plain items while holding its own child list. It cannot be dragged
 * and is editable only if constructed so. It shows an open or closed folder image by IsExpanded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
	public class PaletteItemSubCategoryViewModel : PaletteItemViewModel, IDisposable {
		public event ValueChangedEventHandler<string> LabelChanged = (sender, e) => {};
		private readonly List<PaletteItemViewModel> items = new List<PaletteItemViewModel>();
		private bool editable;

		public PaletteItemSubCategoryViewModel(string label, bool editable = false) {
			// Set through the overriding property, so LabelChanged already fires here, with the
			// previous base value as the old value.
			Label = label;
			this.editable = editable;
		}

		public void Dispose() {
			foreach (PaletteItemViewModel item in PaletteItems) {
				if (item is IDisposable) {
					((IDisposable) item).Dispose();
				}
			}
		}

		public override string Label {
			get {
				return base.Label;
			}

			set {
				string oldValue = Label;
				base.Label = value;
				// The new value is read back through Label; the event fires on every set, even
				// when the label is unchanged.
				LabelChanged(this, new ValueChangedEventArgs<string>(oldValue, Label));
			}
		}

		public override bool IsDraggable { get { return false; } }

		public override bool IsEditable { get {return editable; } }

		public List<PaletteItemViewModel> PaletteItems {
			get {
				return items;
			}
		}

		public override Uri ImageUri {
			get {
				return this.IsExpanded ? new Uri("/WebStudio.Designer;component/Images/OpenDirectory_small.png", UriKind.Relative) : new Uri("/WebStudio.Designer;component/Images/Directory_small.png", UriKind.Relative);
			}
		}

		public override bool IsExpanded {
			get {
				return base.IsExpanded;
			}

			set {
				base.IsExpanded = value;
				// ImageUri depends on IsExpanded, so its change is announced here for bound image
				// controls.
				NotifyPropertyChanged("ImageUri");
			}
		}

		public void AddPaletteItem(PaletteItemViewModel item) {
			// Unlike the category's methods, this changes the list on the calling thread without
			// main-thread marshaling.
			items.Add(item);
			NotifyPropertyChanged("PaletteItems");
		}

		public void RemovePaletteItem(PaletteItemViewModel item) {
			items.Remove(item);
			NotifyPropertyChanged("PaletteItems");
		}
	}
}
