// Stands in for the Silverlight runtime: System.Windows.Printing.PrintPageEventArgs, as the parts call it.
namespace System.Windows.Printing
{
    public sealed class PrintPageEventArgs : EventArgs
    {
        internal PrintPageEventArgs(Size printableArea)
        {
            PrintableArea = printableArea;
        }

        /// <summary>The size of the page's printable area.</summary>
        public Size PrintableArea { get; private set; }

        /// <summary>The element to print on this page.</summary>
        public UIElement PageVisual { get; set; }

        public bool HasMorePages { get; set; }
    }
}
