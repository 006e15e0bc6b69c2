/*
 * Formats the project reference used in global schema update logs, and defines LogData, which
 * stores that reference with the script, mapper, result and broken flag of one logged update.
 */
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Models.GlobalSchema
{
	public class GlobalSchemaUtil
	{
		/// <summary>
		/// A shared project gives its name followed by the localized shared label; any other
		/// project gives owner@name, so owner "u1" and project "p" give "u1@p".
		/// </summary>
		public static string ToProjectExpression(string projectName, string owner, bool shared)
		{
			return (shared) ? projectName + ModelsStrings.GlobalSchemaProjectSharedLabel : owner + "@" + projectName;
		}
	}

	public class LogData
	{
		public LogData(string projectName, string owner, bool shared, string script, string mapper, string result, bool broken)
		{
			// Project is fixed at construction, so it follows the shared flag passed in here.
			Project = GlobalSchemaUtil.ToProjectExpression(projectName, owner, shared);
			Script = script;
			Mapper = mapper;
			Result = result;
			Broken = broken;
		}

		public string Project { get; private set; }
		public string Script { get; private set; }
		public string Mapper { get; private set; }
		public string Result { get; private set; }
		public bool Broken { get; private set; }
	}
}
