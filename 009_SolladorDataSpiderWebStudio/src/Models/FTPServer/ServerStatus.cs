/*
 * Server lifecycle states, including the transitional starting, stopping and restarting states.
 */
namespace Sollador.DataSpider.WebStudio.Models.FTPServer
{
    public enum ServerStatus
    {
        Stopped = 0,
        Started = 1,
        Starting = 2,
        Stopping = 3,
        Restarting = 4
    }
}
