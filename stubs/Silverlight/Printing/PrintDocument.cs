// Stands in for the Silverlight runtime: System.Windows.Printing.PrintDocument, as the parts call it.
// Printing goes through WPF's print dialog: each PrintPage handler call lays out one page.
using System.Windows.Controls;
using System.Windows.Documents;

namespace System.Windows.Printing
{
    public class PrintDocument
    {
        public event EventHandler<PrintPageEventArgs> PrintPage;

        /// <summary>
        /// Asks for a printer with WPF's print dialog, then has the PrintPage handlers lay out page
        /// after page while they report more pages, and prints them as one job.
        /// </summary>
        public void Print(string documentName)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;

            var area = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            var document = new FixedDocument();
            document.DocumentPaginator.PageSize = area;
            PrintPageEventArgs args;
            do
            {
                args = new PrintPageEventArgs(area);
                EventHandler<PrintPageEventArgs> handler = PrintPage;
                if (handler != null)
                    handler(this, args);
                if (args.PageVisual == null)
                    break;

                var page = new FixedPage { Width = area.Width, Height = area.Height };
                page.Children.Add(args.PageVisual);
                page.Measure(area);
                page.Arrange(new Rect(area));
                page.UpdateLayout();
                var content = new PageContent();
                ((System.Windows.Markup.IAddChild)content).AddChild(page);
                document.Pages.Add(content);
            }
            while (args.HasMorePages);

            if (document.Pages.Count > 0)
                dialog.PrintDocument(document.DocumentPaginator, documentName);
        }
    }
}
