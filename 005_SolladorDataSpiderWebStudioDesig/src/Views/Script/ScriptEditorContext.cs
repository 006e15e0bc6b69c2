/*
 * Extends the designer editor context for a script with a property-constraint configurator, which
 * is supplied at construction and exposed read-only.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;

    /// <summary>Class for holding data used in WS-PowerStudio.</summary>
    public class ScriptEditorContext : DesignerEditorContext
    {
        /// <summary>
        /// Assigned once in the constructor exactly as passed, with no null check.
        /// </summary>
        private readonly Sollador.DataSpider.WebStudio.Models.PropertyConstraints.ConfigElementConfigurator configurator;

        public ScriptEditorContext(ScriptContent script, Sollador.DataSpider.WebStudio.Models.PropertyConstraints.ConfigElementConfigurator configurator)
            : base(script)
        {
            this.configurator = configurator;
        }

        public Sollador.DataSpider.WebStudio.Models.PropertyConstraints.ConfigElementConfigurator Configurator
        {
            get { return this.configurator; }
        }
    }
}
