/*
 * Settable holder for a group's name, description, user names and owner names.
 */
namespace Sollador.DataSpider.WebStudio.Services {
    public class GroupArgs {
        public string Name { get; set; }
        public string Description { get; set; }
        public string[] Users { get; set; }
        public string[] Owners { get; set; }
    }
}
