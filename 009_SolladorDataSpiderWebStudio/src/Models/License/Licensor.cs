/*
 * Licensor side of a component license: name, company and division as plain settable strings.
 */
namespace Sollador.DataSpider.WebStudio.Models.License {
    public class Licensor : ILicenseParty {
        public string Name { get; set; }
        public string Company { get; set; }
        public string Division { get; set; }
    }
}
