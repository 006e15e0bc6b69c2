/*
 * Settable holder for a user's name, password, primary group, description and umask.
 */
namespace Sollador.DataSpider.WebStudio.Services {
    public class UserArgs {
        public string Name { get; set; }
        public string Password { get; set; }
        public string PrimaryGroup { get; set; }
        public string Description { get; set; }
        public int Umask { get; set; }
    }
}
