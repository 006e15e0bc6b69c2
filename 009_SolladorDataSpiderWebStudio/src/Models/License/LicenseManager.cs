/*
 * Singleton that asks the licenseManager service for server and option components and turns each
 * component element of the response into a ComponentInfo. Both queries post one command, read the
 * first result and collect every component child through ToComponentInfo. They then pass the array
 * to the callback, which may be null. ToComponentInfo reads the licensor, licensee, restriction
 * and operations children of each component.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.License {
    public class LicenseManager {
        private static readonly LicenseManager instance = new LicenseManager();

        private LicenseManager() {
        }

        public static LicenseManager Instance {
            get { return instance; }
        }

        /// <summary>
        /// The result arrives asynchronously through the callback, and this method returns before
        /// the array exists.
        /// </summary>
        public void GetServerComponents(Action<ComponentInfo[]> callback) {
            Request request = Request.CreateCommand("getServerComponents").Request;
            StudioContext.PostCommandAsync("licenseManager", request,
                delegate(Response response) {
                    Result result = response.Results[0];
                    Param serverCompsParam = result.GetParam("serverComponents");
                    var components = new List<ComponentInfo>();
                    foreach (Param componentParam in serverCompsParam.GetParams("component")) {
                        components.Add(ToComponentInfo(componentParam));
                    }
                    if (callback != null) {
                        callback(components.ToArray());
                    }
                });
        }

        /// <summary>
        /// Same flow as GetServerComponents, but reads the optionComponents element.
        /// </summary>
        public void GetOptionComponents(Action<ComponentInfo[]> callback) {
            var request = Request.CreateCommand("getOptionComponents").Request;
            StudioContext.PostCommandAsync("licenseManager", request,
                delegate(Response response) {
                    Result result = response.Results[0];
                    Param optionCompsParam = result.GetParam("optionComponents");
                    var components = new List<ComponentInfo>();
                    foreach (Param componentParam in optionCompsParam.GetParams("component")) {
                        components.Add(ToComponentInfo(componentParam));
                    }
                    if (callback != null) {
                        callback(components.ToArray());
                    }
                });
        }

        /// <summary>
        /// Builds the component through the two builders. Name, type and version come from
        /// attributes, licensor and licensee from their child elements, and the restriction values
        /// are kept as raw strings. hasOperations must parse as a boolean, or Boolean.Parse throws.
        /// Group names are collected from operationGroup text only when it is true, so
        /// hasOperations="false" gives an Operations with no groups even if operationGroup children
        /// exist.
        /// </summary>
        private static ComponentInfo ToComponentInfo(Param compParam) {
            ComponentInfo.ComponentInfoBuilder builder =  ComponentInfo.Init().Name(compParam["name"]).Type(compParam["type"]).Version(compParam["version"]);

            Param licensorParam = compParam.GetParam("licensor");
            builder.Licensor(new Licensor {Name = licensorParam["name"], Company = licensorParam["company"], Division = licensorParam["division"]});
            Param licenseeParam = compParam.GetParam("licensee");
            builder.Licensee(new Licensee {Name = licenseeParam["name"], Company = licenseeParam["company"], Division = licenseeParam["division"]});
            Param restrictionParam = compParam.GetParam("restriction");
            builder.Restriction(Restriction.Init()
                .StartDate(restrictionParam["start"])
                .EndDate(restrictionParam["end"])
                .Client(restrictionParam["client"])
                .Cpu(restrictionParam["cpu"])
                .Resource(restrictionParam["resource"]).Restriction);
            Param operations = compParam.GetParam("operations");
            var hasOperations = Boolean.Parse(operations["hasOperations"]);
            var operationsObject = new Operations(hasOperations);
            if(hasOperations) {
                foreach (Param operationGroupParam in operations.GetParams("operationGroup")) {
                    operationsObject.AddOperationGroup(operationGroupParam.Text);
                }
            }
            builder.Operations(operationsObject);

            return builder.Info;
        }

    }
}
