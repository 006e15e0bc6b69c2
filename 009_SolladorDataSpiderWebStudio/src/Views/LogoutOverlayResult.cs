/*
 * OK or Cancel result of the logout overlay; the default value is OK.
 */
namespace Sollador.DataSpider.WebStudio.Views
{
    public enum LogoutOverlayResult
    {
        OK,
        Cancel
    }
}
