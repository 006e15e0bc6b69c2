/*
 * License package kinds: Undefined is -1, and the others are numbered from 0 to 6.
 */
namespace Sollador.DataSpider.WebStudio.Models.License
{
    public enum LicensePackageType
    {
        Undefined = -1,
        Oem = 0,
        Personal = 1,
        Standalone = 2,
        Standard = 3,
        BasicServer = 4,
        AdvancedServer = 5,
        SCHEDULED_BATCH = 6
    }
}
