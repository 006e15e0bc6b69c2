/*
 * Lists the two outcomes of the color configuration dialog: OK or Cancel.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    public enum ColorConfigDialogResult
    {
        OK, Cancel
    }
}
