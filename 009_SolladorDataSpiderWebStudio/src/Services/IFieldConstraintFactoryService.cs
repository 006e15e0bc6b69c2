/*
 * Maps a type string to a constraint editor factory; HasType lets callers check before calling
 * GetFactory.
 */
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IFieldConstraintFactoryService : IService
    {
        bool HasType(string type);
        FieldConstraintEditorFactory GetFactory(string type);
    }
}
