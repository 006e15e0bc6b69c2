/*
 * Describes an editor item exposing both link ends: an InputSource, which holds output links, and
 * an OutputTarget, which holds input links.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema {
    public interface IMapperItemViewModel : IEditorItem {
        InputSource InputSource { get; }

        OutputTarget OutputTarget { get; }
    }
}
