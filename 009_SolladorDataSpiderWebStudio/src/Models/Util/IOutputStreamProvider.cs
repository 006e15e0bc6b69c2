/*
 * Declares a single Open method that hands back a Stream for output.
 */
using System.IO;

namespace Sollador.DataSpider.WebStudio.Models.Util
{

    public interface IOutputStreamProvider
    {
        Stream Open();
    }
}
