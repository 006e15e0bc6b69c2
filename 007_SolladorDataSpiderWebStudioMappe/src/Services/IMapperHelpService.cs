/*
 * Passes a help path string to a callback, given an IconViewModel context and a related DataModel.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Services {
        
    public interface IMapperHelpService : IService {
        void GetMapperHelpPath(IconViewModel context, DataModel relatedModel, Action<string> callback);
    }
}
