/*
 * An immutable name and value pair, both fixed at construction and exposed read-only.
 */
namespace Sollador.DataSpider.WebStudio.Models.TriggerRetry
{
	public class InputData
	{
		private readonly string name;

		private readonly string value;

		public string Name => name;

		public string Value => value;

		public InputData(string name, string value)
		{
			this.name = name;
			this.value = value;
		}
	}
}
