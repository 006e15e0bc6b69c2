/*
 * Read side of a service container: fetches plain or UI services by type.
 */
namespace Sollador.DataSpider.Framework.Services
{
  public interface IServices
  {
    TType GetService<TType>() where TType : IService;
    TType GetUiService<TType>() where TType : IUiService;
  }
}
