/*
 * Rejects a blank name only when the component requires one, and rejects a non-blank name when it
 * differs from the component's current name and another component in the script already uses it.
 */
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using ComponentResources = Sollador.DataSpider.WebStudio.Resources.Designer.Script.ScriptStrings;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
	public static class ComponentNameValidator
	{
		public static ValidationResult Validate(ComponentModel component, string newName)
		{
			return Validate(component.Script, component, newName);
		}

		public static ValidationResult Validate(ScriptContent script, ComponentModel component, string newName)
		{
			// Keeping the current name always passes, even though the lookup would find the
			// component itself.
			if (string.IsNullOrWhiteSpace(newName))
			{
				if (component.IsNameRequired)
				{
					return new ValidationResult(ComponentResources.ComponentNameRequiredErrorMessage);
				}
			}
			else if (!component.Name.Equals(newName) && script.LookupComponentByName(newName) != null)
			{
				return new ValidationResult(ComponentResources.ComponentNameDuplicateErrorMessage);
			}

			return ValidationResult.Success;
		}
	}
}
