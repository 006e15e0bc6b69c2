/*
 * Holds the grid interval for data binding and raises PropertyChanged only when the value actually
 * changes. Dispose swaps the handler for an empty delegate, which drops every subscriber.
 */
using System;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor {
	public class GridCanvasViewModel : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		public void Dispose() {
			PropertyChanged = (sender, e) => { };
			GC.SuppressFinalize(this);
		}

		#region コントロールデータバインディング用プロパティ
		private int gridInterval;

		public int GridInterval {
			get { return gridInterval; }
			set {
				// Skipping equal values keeps bindings from being notified, and possibly looping,
				// when the same interval is set again.
				if (this.gridInterval == value) return;
				gridInterval = value;
				NotifyPropertyChanged("GridInterval");
			}
		}
		#endregion

		protected void NotifyPropertyChanged(string property) {
			PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
	}
}
