/*
 * Outcomes of a logout attempt, each with a fixed number.
 */
namespace Sollador.DataSpider.WebStudio.Models.Auth
{
    public enum LogoutStatus
    {
        Success = 0,
        ServerError = 1,
        CommunicationError = 2,
    }
}
