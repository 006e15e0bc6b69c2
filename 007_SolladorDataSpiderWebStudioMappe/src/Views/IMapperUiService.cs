/*
 * Extends IUiService with schema loading. LoadSchema works on a script and is given the name of a
 * component to exclude. The two global-schema methods take a context, a component or mapping, and
 * a schema, and report completion through the finished action.
 */
using System;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Views {
    public interface IMapperUiService : IUiService {
        void LoadSchema(ScriptContent script, string excludedComponentName, SchemaBaseModel schemaModel);

        void LoadGlobalSchema(StudioContext context, ComponentModel component, SchemaBaseModel schema, Action finished);

        void RegisterGlobalSchema(DesignerContext context, MappingModel mapping, SchemaBaseModel schema, Action finished);
    }
}
