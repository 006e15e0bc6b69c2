// Stands in for the Silverlight runtime: WriteableBitmap.Pixels, which WPF lacks: each pixel as an ARGB
// integer, row by row; writing one writes it into the bitmap (a 32-bit Bgra32/Pbgra32 bitmap).
using System.Windows.Media.Imaging;
namespace System.Windows.Media.Imaging
{
    public sealed class WriteableBitmapPixels
    {
        private readonly WriteableBitmap bitmap;

        internal WriteableBitmapPixels(WriteableBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public int this[int index]
        {
            set
            {
                int width = bitmap.PixelWidth;
                bitmap.WritePixels(new Int32Rect(index % width, index / width, 1, 1), new[] { value }, 4, 0);
            }
        }
    }
}

public static class SilverlightWriteableBitmapMembers
{
    extension(WriteableBitmap bitmap)
    {
        public WriteableBitmapPixels Pixels
        {
            get { return new WriteableBitmapPixels(bitmap); }
        }
    }
}
