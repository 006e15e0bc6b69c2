using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Resources {
    /// <summary>
    /// The ResourceWrapper object wraps one or more localizable resource objects
    /// for use in binding.
    /// </summary>
    public sealed class ResourceWrapper {
        /// <summary>
        /// The ResourceWrapper object wraps one or more localizable resource objects
        /// for use in binding.
        /// </summary>
        public ResourceWrapper() { }

        #region Definitions of localizable resource objects
        /// <summary>
        /// Static, so every ResourceWrapper instance created by bindings shares one StudioStrings
        /// object rather than building its own.
        /// </summary>
        private static readonly StudioStrings studioStrings = new StudioStrings();
        #endregion

        #region Localizable resource object properties
        /// <summary>
        /// Gets the localizable resource object wrapper for the StudioStrings.
        /// </summary>
        public StudioStrings StudioStrings {
            // Returns the shared static object, so every wrapper hands bindings the same instance.
            get {
                return studioStrings;
            }
        }
        #endregion

        #region Definitions of localizable resource objects
        /// <summary>
        /// Shared across all wrapper instances for the same reason as studioStrings; created once
        /// when the class initializes.
        /// </summary>
        private static readonly ScriptStrings scriptStrings = new ScriptStrings();
        #endregion

        #region Localizable resource object properties
        /// <summary>
        /// Gets the localizable resource object wrapper for the ScriptStrings.
        /// </summary>
        public ScriptStrings ScriptStrings {
            get {
                return scriptStrings;
            }
        }
        #endregion

        #region Definitions of localizable resource objects
        /// <summary>
        /// PropertyEditorStrings is the one set drawn from the property editor namespace; the
        /// structured-text and table-browser classes expose static members, so they are not
        /// instantiated here.
        /// </summary>
        private static readonly PropertyEditorStrings propertyEditorStrings = new PropertyEditorStrings();
        #endregion

        #region Localizable resource object properties
        /// <summary>
        /// Gets the localizable resource object wrapper for the PropertyEditorStrings.
        /// </summary>
        public PropertyEditorStrings PropertyEditorStrings {
            // Instance property over a static field, because binding paths resolve instance
            // members of the wrapper.
            get {
                return propertyEditorStrings;
            }
        }
        #endregion

        #region Definitions of localizable resource objects
        /// <summary>
        /// Shared across wrapper instances; created once when the class initializes.
        /// </summary>
        private static readonly ConverterStrings converterStrings = new ConverterStrings();
        #endregion
        #region Localizable resource object properties
        /// <summary>
        /// Gets the localizable resource object wrapper for the ConverterStrings.
        /// </summary>
        public ConverterStrings ConverterStrings {
            get {
                return converterStrings;
            }
        }
        #endregion

        #region Definitions of localizable resource objects
        /// <summary>
        /// Shared across wrapper instances; created once when the class initializes.
        /// </summary>
        private static readonly ConverterConfigStrings converterConfigStrings = new ConverterConfigStrings();
        #endregion
        #region Localizable resource object properties
        /// <summary>
        /// Gets the localizable resource object wrapper for the ConverterConfigStrings.
        /// </summary>
        public ConverterConfigStrings ConverterConfigStrings {
            get {
                return converterConfigStrings;
            }
        }
        #endregion
    }
}
