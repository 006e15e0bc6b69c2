/*
 * Works out the relative help path for the mapper editor and hands it to a callback. Anything that
 * is not a mapping document gets the mapper path. A document with no icon, or with an icon whose
 * model is not a logic model, gets a path chosen by its mapping type. A logic icon makes the
 * server look up the path, and the type-based path is used when the reply has none.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class MapperHelpServiceImpl : IMapperHelpService, IService
    {
        private readonly MapperContext mapperContext;
        /// <summary>
        /// Sent as the "type" attribute of the help request.
        /// </summary>
        private static readonly string TypeMapper = "mapper";

        public MapperHelpServiceImpl(MapperContext mapperContext)
        {
            this.mapperContext = mapperContext;
        }

        /// <summary>
        /// A null callback means nothing is delivered. Every branch but the logic-icon one calls
        /// back at once; that one calls back only when the server replies.
        /// </summary>
        public void GetMapperHelpPath(Designer.Views.Editor.IconViewModel context, DataModel relatedModel, Action<string> callback)
        {
            var model = relatedModel as MappingDocumentModel;
            if (model == null)
            {
                callback?.Invoke(HelpUtil.MapperPath);
                return;
            }
            var type = model.MappingType;
            if (context == null)
            {
                GetMappingEditorHelpPath(type, callback);
                return;
            }
            var logic = context.RelatedModel as LogicModel;
            if (logic == null)
            {
                GetMappingEditorHelpPath(type, callback);
                return;
            }
            GetLogicIconHelpPath(logic, type, callback);
        }

        /// <summary>
        /// Merge gives MergePath, CustomLogic gives CustomLogicPath, and every other type gives
        /// MapperPath.
        /// </summary>
        private void GetMappingEditorHelpPath(MappingType type, Action<string> callback)
        {
            string relativePath = null;
            switch (type)
            {
                case MappingType.Merge:
                    relativePath = HelpUtil.MergePath;
                    break;
                case MappingType.CustomLogic:
                    relativePath = HelpUtil.CustomLogicPath;
                    break;
                default:
                    relativePath = HelpUtil.MapperPath;
                    break;
            }
            callback?.Invoke(relativePath);
        }

        private void GetLogicIconHelpPath(LogicModel logic, MappingType type, Action<string> callback)
        {
            var request = CreateGetLogicIconHelpPathRequest(type, logic);
            // The lambda runs when the designer service replies, so the callback is invoked then.
            this.mapperContext.StudioContext.PostCommandAsync("designerService", request, response =>
                {
                    // Only the first result is read. A missing "help" param or "path" attribute
                    // falls through to the type-based path, so once the reply is handled the
                    // callback gets some path.
                    var helpParam = response.Results[0].GetParam("help");
                    if (helpParam != null)
                    {
                        var relativePath = helpParam["path"];
                        if (relativePath != null)
                        {
                            callback?.Invoke(relativePath);
                            return;
                        }
                    }
                    GetMappingEditorHelpPath(type, callback);
                }, true, true);
        }

        private Request CreateGetLogicIconHelpPathRequest(MappingType type, LogicModel logic)
        {
            // The outer "help" param marks the request as a mapper help lookup.
            var param = new Param("help")
                .Attr("type", TypeMapper);
            param.AddParam(new Param("logicIcon")
                .Attr("mapperType", type != MappingType.CustomLogic ? MappingTypeUtil.Expression(type) : MappingTypeUtil.Expression(MappingType.Document))
                .Attr("className", logic.ClassName));
            // Builds a request with a single "getHelpPath" command that carries the "help" param
            // and its "logicIcon" child.
            return new Request().Command(new Command("getHelpPath").Param(param));
        }
    }
}
