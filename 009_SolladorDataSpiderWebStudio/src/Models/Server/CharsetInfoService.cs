/*
 * Fetches the server's character set names and its default one with a single asynchronous
 * "getCharsetInfo" command to "systemManager", then exposes them through two read-only properties.
 * The response handler fills both fields and only then runs the optional callback. Until the
 * response arrives, both properties return null, so callers should read them from the callback
 * onward.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Server
{
    public class CharsetInfoService : BaseService, ICharsetInfoService
    {
        private String[] charsetNames;
        private String defaultCharsetName;

        public CharsetInfoService(StudioContext studioContext, Action callback)
            : base(studioContext)
        {
            Request request = Request.CreateCommand("getCharsetInfo").Request;
            StudioContext.PostCommandAsync("systemManager", request,
                delegate(Response response)
                    {
                        List<String> names = new List<string>();
                        foreach (Param param in response.Results[0].GetParams("charset"))
                        {
                            String charsetName = param["name"];
                            names.Add(charsetName);

                            // If several entries are marked default, the last one wins; if none
                            // is, DefaultCharsetName stays null.
                            if (Boolean.Parse(param["default"]) == true)
                                defaultCharsetName = charsetName;
                        }

                        // The array is assigned once, after the loop, so CharsetNames changes from
                        // null straight to the complete list.
                        charsetNames = names.ToArray();

                        if (callback != null)
                            callback();
                    }, true, true);
        }

        public String[] CharsetNames
        {
            get { return charsetNames; }
        }

        public String DefaultCharsetName
        {
            get { return defaultCharsetName; }
        }
    }
}
