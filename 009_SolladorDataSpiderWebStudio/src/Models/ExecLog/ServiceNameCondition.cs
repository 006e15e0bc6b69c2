/*
 * Fixed service-name and script-name pair for a service filter, sent as the name and script
 * attributes of a service param.
 */
namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// サービス名の検索条件を表します。
	/// </summary>
	public class ServiceNameCondition {
		private readonly string serviceName;
		private readonly string scriptName;
		public ServiceNameCondition(string serviceName, string scriptName) {
			this.serviceName = serviceName;
			this.scriptName = scriptName;
		}
		
		public string ServiceName { get { return serviceName; } }
		public string ScriptName { get { return scriptName; } }
	}
}
