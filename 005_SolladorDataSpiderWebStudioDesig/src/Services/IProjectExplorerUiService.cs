/*
 * UI service for the project explorer with two property dialogs. One is for a script and also
 * takes an isStandalone flag; the other is for a variable.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;

	public interface IProjectExplorerUiService : IUiService
	{
		void ShowScriptPropertyDialog(ScriptModel scriptModel, bool isStandalone);
		void ShowVariablePropertyDialog(VariableModel variable);
	}
}
