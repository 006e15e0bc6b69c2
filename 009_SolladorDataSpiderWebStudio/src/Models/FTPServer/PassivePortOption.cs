/*
 * Whether passive ports are chosen automatically or set manually.
 */
namespace Sollador.DataSpider.WebStudio.Models.FTPServer
{
    public enum PassivePortOption
    {
        Auto = 0,
        Manual = 1
    }
}
