/*
 * Declares an empty GlobalID class with no members.
 */
namespace Sollador.DataSpider.Framework.Util
{
    public class GlobalID
    {
         
        
    }
}
