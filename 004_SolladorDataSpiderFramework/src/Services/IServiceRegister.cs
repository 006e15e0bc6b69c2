/*
 * Write side of a service container: adds plain and UI services keyed by type.
 */
namespace Sollador.DataSpider.Framework.Services
{
  public interface IServiceRegister
  {
    void RegisterService<TType>(TType service) where TType : IService;
    void RegisterUiService<TType>(TType service) where TType : IUiService;
  }
}
