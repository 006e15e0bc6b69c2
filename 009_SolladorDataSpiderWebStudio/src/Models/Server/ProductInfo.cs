/*
 * Holds two kinds of server description. ProductInfo is a process-wide record of product metadata
 * loaded asynchronously by Init. ServerInfo describes one server and is assembled through a fluent
 * builder that requires the host up front. ProductInfo's static properties dereference the shared
 * instance, so reading any of them before Init's response has arrived throws
 * NullReferenceException.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.Server
{
    public class ProductInfo
    {
        /// <summary>
        /// Null until the first Init response is handled; each later response replaces it with a
        /// new object.
        /// </summary>
        private static ProductInfo instance;

        private String abbreviation;
        private String context;
        private String description;
        private String title;
        private String vendor;
        private String vendorCopyright;
        private String version;

        private ProductInfo() { }

        public static String Abbreviation
        {
            get { return instance.abbreviation; }
        }

        public static String Context
        {
            get { return instance.context; }
        }

        public static String Description
        {
            get { return instance.description; }
        }

        public static String Title
        {
            get { return instance.title; }
        }

        public static String Vendor
        {
            get { return instance.vendor; }
        }

        public static String VendorCopyright
        {
            get { return instance.vendorCopyright; }
        }

        public static String Version
        {
            get { return instance.version; }
        }

        /// <summary>
        /// Posts "getProductionInfo" to "systemManager" and builds the instance from the
        /// "production" param of the first result, then runs the optional callback. Calling Init
        /// again replaces the whole record rather than updating fields.
        /// </summary>
        public static void Init(Action callback)
        {
            Request request = Request.CreateCommand("getProductionInfo").Request;
            CommandUtil.PostCommandAsync("systemManager", request, response =>
                {
                    Result result = response.Results[0];
                    Param param = result.GetParam("production");
                    // The new object is published before its fields are filled, and the fields
                    // stay null until the assignments below run.
                    instance = new ProductInfo();
                    instance.abbreviation = param["abbreviation"];
                    instance.context = param["context"];
                    instance.description = param["description"];
                    instance.title = param["title"];
                    instance.vendor = param["vendor"];
                    instance.vendorCopyright = param["copyright"];
                    instance.version = param["version"];

                    if (callback != null)
                        callback();
                }, true, true);
        }
    }

    /// <summary>
    /// Only the host is supplied at creation; a field the builder never sets keeps its default
    /// (null for strings, 0 for the processor count).
    /// </summary>
    public class ServerInfo
    {
        private String host;
        private String locale;
        private String vmid;
        private Int32 availableProcessors;

        private ServerInfo() { }

        public String Host
        {
            get { return host; }
        }

        public String Locale
        {
            get { return locale; }
        }

        public String Vmid
        {
            get { return vmid; }
        }

        public Int32 AvailableProcessors
        {
            get { return availableProcessors; }
        }

        public static ServerInfoBuilder Create(String host)
        {
            return new ServerInfoBuilder(host);
        }
        
        /// <summary>
        /// Like the other builders here, it wraps one ServerInfo, so setters called after Info has
        /// been read change the object already returned.
        /// </summary>
        public class ServerInfoBuilder
        {
            private readonly ServerInfo info;
            public ServerInfoBuilder(String host)
            {
                info = new ServerInfo();
                info.host = host;
            }

            public ServerInfoBuilder Locale(String locale)
            {
                info.locale = locale;
                return this;
            }

            public ServerInfoBuilder Vmid(String vmid)
            {
                info.vmid = vmid;
                return this;
            }

            public ServerInfoBuilder AvailableProcessors(Int32 availableProcessors)
            {
                info.availableProcessors = availableProcessors;
                return this;
            }

            public ServerInfo Info
            {
                get { return info; }
            }
        }
    }
}
