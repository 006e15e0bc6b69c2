/*
 * Builds the server commands that create or update the configurator for one global resource. Each
 * command is tagged with the module name, resource name, name, type and pool-support flag captured
 * at construction. Both command builders add the same "globalResource" parameter and the same
 * attributes; only the command name differs, so a new attribute has to go into both. The context
 * and the properties are handed straight to PropertyConfigurator.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class GlobalResourceConfigurator : PropertyConfigurator
    {
        /// <summary>
        /// These values are set only in the constructor and are read-only, so one instance always
        /// sends the same identity in both commands.
        /// </summary>
        private readonly string moduleName;
        private readonly string resourceName;
        private readonly string name;
        private readonly string type;
        private readonly bool poolSupported;

        public GlobalResourceConfigurator(StudioContext context, string moduleName, string resourceName, string name, string type,
            bool poolSupported, Property[] properties)
            : base(context, properties)
        {
            this.moduleName = moduleName;
            this.resourceName = resourceName;
            this.name = name;
            this.type = type;
            this.poolSupported = poolSupported;
        }

        protected override Command NewCreateCommand()
        {
            // bool.ToString yields "True" or "False", and that text is what the poolSupported
            // attribute carries.
            return new Command("createResourceConfigurator").Param("globalResource")
                .Attr("moduleName", moduleName)
                .Attr("resourceName", resourceName)
                .Attr("name", name)
                .Attr("type", type)
                .Attr("poolSupported", poolSupported.ToString());
        }

        protected override Command NewUpdateCommand()
        {
            return new Command("updateResourceConfigurator").Param("globalResource")
                .Attr("moduleName", moduleName)
                .Attr("resourceName", resourceName)
                .Attr("name", name)
                .Attr("type", type)
                .Attr("poolSupported", poolSupported.ToString());
        }

        /// <summary>
        /// This is a fixed endpoint name. The same segment begins the icon path built in
        /// GlobalResourceModel.ImageUri.
        /// </summary>
        protected override string Uri
        {
            get { return "globalResourceManager"; }
        }
    }
}
