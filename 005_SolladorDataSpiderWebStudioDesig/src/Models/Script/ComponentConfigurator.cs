/*
 * Declares what a component kind supplies to the script designer. It exposes an icon and three
 * field lists. It builds and initializes component models and creates a property configurator for
 * a model. It also takes part in copying a model between scripts through InitForCopy and
 * PostProcessCopying.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	public interface ComponentConfigurator {
		string ComponentName { get; }

		/// <param name="model">do not initialize model in this function</param>
		OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel model, bool initializeReferredResource = true);

		Uri IconUri { get; }
		IField[] Attributes { get; }
		IField[] ExtensionAttributes { get; }
		IField[] BaseAttributes { get; }

		/// <summary>
		/// Please initialize the properties in this function.
		/// </summary>
		ComponentModel CreateComponentModel(ScriptContent script, string id);

		void InitComponentModel(ScriptContent script, ComponentModel model, string id);
		void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel,
			ComponentModel clonedModel);

		/// <summary>
		/// Completion is reported through the finished callback rather than a return value, so a
		/// caller cannot treat the copy as done when the call returns.
		/// </summary>
		void PostProcessCopying(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel,
			ComponentModel clonedModel, Action<ComponentModel> finished);
	}
}
