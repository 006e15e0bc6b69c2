/*
 * Read-only name, company and division of a party to a license.
 */
namespace Sollador.DataSpider.WebStudio.Models.License
{
    public interface ILicenseParty
    {
        string Name { get; }
        string Company { get; }
        string Division { get; }
    }
}
