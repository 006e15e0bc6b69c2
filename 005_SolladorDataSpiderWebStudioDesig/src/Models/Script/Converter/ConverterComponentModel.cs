/*
 * Shared base for converter component models. It stores the manual-output flag and the user-chosen
 * output sources in Fields, and routes both RefreshIO and end-of-load processing to the subclass's
 * RefreshIOConstraints, which rebuilds the output schema. GetOutputSchema lets subclasses read an
 * upstream component's schema by that component's name.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.IO;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter
{
    public abstract class ConverterComponentModel : ComponentModel
    {
        #region * static

        public static readonly string KeyManualOutputSetup = "manualOutputSetup";

        public static readonly string KeyOutputSources = "outputSources";

        #endregion

        protected ConverterComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
        }

        /// <summary>
        /// Always false for converters, which rebuild their output constraints themselves through
        /// RefreshIO.
        /// </summary>
        public override bool RefreshIOByPropertyConfigurator
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Stored as a BooleanField and read and written through its TypedValue.
        /// </summary>
        public bool ManualOutputSetup
        {
            get
            {
                return ((BooleanField)Fields[KeyManualOutputSetup]).TypedValue;
            }
            set
            {
                ((BooleanField)Fields[KeyManualOutputSetup]).TypedValue = value;
            }
        }

        public IList<string> OutputSources
        {
            get
            {
                return (IList<string>)Fields[KeyOutputSources].Value;
            }
            set
            {
                Fields[KeyOutputSources].Value = value;
            }
        }

        protected abstract void RefreshIOConstraints();

        public void RefreshIO()
        {
            RefreshIOConstraints();
        }

        public override void PostProcessScriptLoading()
        {
            RefreshIOConstraints();
        }

        /// <summary>
        /// Returns null when no component has that name or when it has no XML output constraint. A
        /// VariableProcessingComponentModel supplies its OutputSchema property directly; any other
        /// component supplies the schema of its first XML output constraint.
        /// </summary>
        protected string GetOutputSchema(string componentName)
        {
            var component = Script.GetComponentByName(componentName);
            if (component == null)
            {
                return null;
            }
            var vcm = component as VariableProcessingComponentModel;
            if (vcm != null)
            {
                return vcm.OutputSchema;
            }
            var constraint = component.OutputValueConstraints.FirstOrDefault(c => c.IOType == IoType.Xml);
            if (constraint == null)
            {
                return null;
            }
            return constraint.Schema;
        }
    }
}
