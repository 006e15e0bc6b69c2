/*
 * Lets a mapper part view model build its commands through SetupCommands.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Views {
    public interface IMapperPartViewModel {
        void SetupCommands();
    }
}
