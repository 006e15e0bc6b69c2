// Stands in for the Silverlight runtime: TextSelection.Insert(TextElement), which puts an element in
// place of the selection.
using System.Windows.Documents;

public static class SilverlightTextSelectionMembers
{
    extension(TextSelection selection)
    {
        /// <summary>Replaces the selection with the element's text.</summary>
        public void Insert(TextElement element)
        {
            selection.Text = new TextRange(element.ContentStart, element.ContentEnd).Text;
        }
    }
}
