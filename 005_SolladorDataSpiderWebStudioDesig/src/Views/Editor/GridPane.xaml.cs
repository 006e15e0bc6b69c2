/*
 * Draws the editor's grid backdrop by showing one of three shared, pre-rendered dot bitmaps,
 * chosen by GridInterval, and shifting it by the scroll offset snapped to the grid. A GridInterval
 * change, or the first Loaded event, runs ChangeGridImage, which realigns the margin and picks the
 * bitmap. SetScrollOffset stores both offsets and realigns the margin through
 * RecalcurateGridImageMargin. The bitmaps are static, so they are built once and shared by every
 * GridPane. CalcGridValue and CalcGridDistance also let callers snap coordinates to the same grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor {
	public partial class GridPane : IDisposable {
		#region 依存プロパティ
		/// <summary>依存プロパティ GridInterval を表します。</summary>
		public static readonly DependencyProperty GridIntervalProperty = DependencyProperty.Register("GridInterval"
			, typeof(int), typeof(GridPane), new PropertyMetadata((d, e) => ((GridPane)d).OnGridPropertyChanged(e)));
		#endregion

		#region プロパティ
		public int GridInterval {
			get { return (int)GetValue(GridIntervalProperty); }
			set { SetValue(GridIntervalProperty, value); }
		}
		#endregion

		#region フィールド
		private double horizontalOffset;
		private double verticalOffset;
		#endregion

		public GridPane() {
			InitializeComponent();
			Loaded += OnLoaded;
		}

		public void Dispose() {
			GridImage.Source = null;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reporting a zero desired size keeps the large grid image from adding to the size that
		/// the parent lays out.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			// GridCanvas は ScrollOffset で領域をはみ出すので、何も描画してはいけない
			return new Size(0, 0);
		}

		/// <summary>v 以下の値の内、最大の Grid 座標値を返却します。</summary>
		/// <param name="v">計算する座標値</param>
		/// <returns>左上が原点になるように Grid 補正した座標値</returns>
		public double CalcGridValue(double v) {
			var gridInterval = GridInterval;
			// Example with interval 16: v = 37 gives 37 - 5 = 32. An interval of 0 or less returns
			// v unchanged. For negative v the remainder is negative, so -5 becomes 0.
			return gridInterval > 0 ? v - (v % gridInterval) : v;
		}

		/// <summary>現在の v から diff 移動した時の Grid 座標値までの距離を返却します。ただし 0 以下になる場合は v を原点とした座標値になる。</summary>
		/// <param name="v">計算する座標値</param>
		/// <param name="diff">移動量</param>
		/// <returns>左上が原点になるように Grid 補正した v から diff 移動した座標値まで移動した時の距離</returns>
		public double CalcGridDistance(double v, double diff) {
			// Example with interval 16: v = 10 and diff = 25 snap 35 down to 32, giving a distance
			// of 22. A target that snaps below 0 is clamped to 0, so the distance becomes -v.
			return Math.Max(CalcGridValue(v + diff), 0) - v;
		}

		public void SetScrollOffset(double horizontalOffset, double verticalOffset) {
			this.horizontalOffset = horizontalOffset;
			this.verticalOffset = verticalOffset;
			RecalcurateGridImageMargin();
		}

		private static readonly Color GridColor = Colors.Black;
		/// <summary>
		/// Packs the color into one 32-bit ARGB int for direct writes into the bitmap pixel array.
		/// Alpha sits in the top byte, so a fully opaque color gives a negative int.
		/// </summary>
		private static readonly int GridColorArgb = GridColor.A << 24 | GridColor.R << 16 | GridColor.G << 8 | GridColor.B;
		private static readonly int BitmapMaxWidth = 4000;
		private static readonly int BitmapMaxHeight = 3000;
		/// <summary>
		/// Each bitmap is 4000 × 3000 pixels at 4 bytes per pixel, about 48 MB, created when the
		/// type is first used. Scrolling beyond these bounds shows no grid.
		/// </summary>
		private static readonly WriteableBitmap Bitmap8 = CreateWriteableBitmap(BitmapMaxWidth, BitmapMaxHeight, 8);
		private static readonly WriteableBitmap Bitmap16 = CreateWriteableBitmap(BitmapMaxWidth, BitmapMaxHeight, 16);
		private static readonly WriteableBitmap Bitmap32 = CreateWriteableBitmap(BitmapMaxWidth, BitmapMaxHeight, 32);

		private void OnGridPropertyChanged(DependencyPropertyChangedEventArgs e) {
			if (e.OldValue == e.NewValue) return;
			ChangeGridImage(GridInterval);
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs) {
			// Changed の通知が起こらないので、明示的に呼んで初期化する
			ChangeGridImage(GridInterval);
			// Detaching the handler makes this initialization run only on the first Loaded, even
			// if the control is loaded again.
			Loaded -= OnLoaded;
		}

		private void ChangeGridImage(int gridInterval) {
			// Clearing the source first means any interval other than 8, 16 or 32 leaves the image
			// empty, because no case below assigns one.
			GridImage.Source = null;
			RecalcurateGridImageMargin();
			switch (gridInterval) {
				case 8:
					GridImage.Source = Bitmap8;
					break;
				case 16:
					GridImage.Source = Bitmap16;
					break;
				case 32:
					GridImage.Source = Bitmap32;
					break;
				case 0:
						// 0 はメモリ枯れの可能性が出てくるので NullObject
					break;
			}
		}

		private void RecalcurateGridImageMargin() {
			var left = CalcGridValue(this.horizontalOffset);
			var top = CalcGridValue(this.verticalOffset);
			var margin = GridImage.Margin;
			// Returns early when the snapped offsets already match the current margin, which
			// avoids a layout pass on every scroll step within one grid cell.
			if (Math.Abs(margin.Left - left) < double.Epsilon &&
				Math.Abs(GridImage.Margin.Top - top) < double.Epsilon) return;
			// Offsets the image by the scroll position rounded down to a grid multiple, so the
			// dots stay aligned with grid coordinates while scrolling.
			GridImage.Margin = new Thickness(left, top, 0, 0);
		}

		/// <summary>
		/// Sets only the top-left pixel of each gridSize cell, in row-major order at index y *
		/// width + x. With gridSize 16 that is x = 0, 16, 32 and so on, on rows 0, 16, 32 and so
		/// on. Every other pixel keeps its initial value.
		/// </summary>
		private static WriteableBitmap CreateWriteableBitmap(int width, int height, int gridSize) {
			var bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
			for (var y = 0; y < height; y += gridSize) {
				var yWidthPos = y * width;
				for (var x = 0; x < width; x += gridSize) {
					bitmap.Pixels[yWidthPos + x] = GridColorArgb;
				}
			}
			return bitmap;
		}
	}
}
