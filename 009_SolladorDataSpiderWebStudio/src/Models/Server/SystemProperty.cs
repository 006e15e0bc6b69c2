/*
 * Holds one system property as an immutable name and value pair, built from the name attribute and
 * text of a server property parameter.
 */
namespace Sollador.DataSpider.WebStudio.Models.Server
{

    public class SystemProperty
    {

        private readonly string name;
        private readonly string value;

        public SystemProperty(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
        }
    }

}
