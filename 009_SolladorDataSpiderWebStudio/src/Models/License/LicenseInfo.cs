/*
 * Holds the license package name and type in a single static instance. Init fills that instance
 * from the licenseManager response to getLicensePackageType.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.License {
    public class LicenseInfo {
        private static LicenseInfo instance;

        private readonly String name;
        private readonly LicensePackageType type;

        private LicenseInfo(String name, LicensePackageType type) {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Reads the instance set in Init's response handler, so Name and Type are usable only
        /// after that handler has run. Before then instance is null.
        /// </summary>
        public static string Name {
            get { return instance.name; }
        }

        public static LicensePackageType Type {
            get { return instance.type; }
        }

        public static void Init(Action callback) {
            var request = new Request();
            request.AddCommand(new Command("getLicensePackageType"));

            CommandUtil.PostCommandAsync("licenseManager", request,
                delegate(Response response) {
                    Result result = response.Results[0];
                    Param packageParam = result.GetParam("package");
                    String name = packageParam["name"];
                    // The type attribute is parsed case-insensitively into LicensePackageType.
                    // Text matching no member makes Enum.Parse throw before instance is set or the
                    // callback runs.
                    var type = (LicensePackageType)Enum.Parse(typeof(LicensePackageType), packageParam["type"], true);
                    instance = new LicenseInfo(name, type);
                    if (callback != null) {
                        callback();
                    }
                });
        }
    }
}
