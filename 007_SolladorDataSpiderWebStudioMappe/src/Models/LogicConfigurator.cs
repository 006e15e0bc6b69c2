/*
 * Builds LogicModel instances for a mapping document and reports its loading state through
 * IsLoading and the Loaded event.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {
    public interface LogicConfigurator {
        LogicModel CreateLogicModel(MappingDocumentModel mapping, string id = null);

        Uri ImageUri { get; }

        string ClassName { get; }

        bool IsLoading { get; }

        event EventHandler Loaded;
    }
}
