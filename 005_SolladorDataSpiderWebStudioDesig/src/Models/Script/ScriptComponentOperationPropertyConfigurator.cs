/*
 * Builds the commands that create and update the operation property configurator of a script
 * component. Both commands carry the "ScriptComponentOperation" parameter and the component name
 * given at construction. Uri names "designerService" as the target.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptComponentOperationPropertyConfigurator : OperationPropertyConfigurator
    {
        /// <summary>
        /// Set once in the constructor and attached as the "componentName" attribute to both
        /// commands.
        /// </summary>
        private readonly string componentName;

        public ScriptComponentOperationPropertyConfigurator(StudioContext context, string componentName)
            : base(context)
        {
            this.componentName = componentName;
        }

        protected override Command NewCreateCommand()
        {
            // Create and update differ only in the command name; both carry the same parameter and
            // attribute.
            return new Command("createOperationConfigurator").Param("ScriptComponentOperation")
                .Attr("componentName", this.componentName);
        }

        protected override Command NewUpdateCommand()
        {
            return new Command("updateOperationProperty").Param("ScriptComponentOperation")
                .Attr("componentName", this.componentName);
        }

        protected override string Uri
        {
            get
            {
                return "designerService";
            }
        }
    }
}
