/*
 * Bundles the name, owner, group and mode that UpdateGlobalSchema sends as attributes.
 */
namespace Sollador.DataSpider.WebStudio.Models.GlobalSchema
{
	public class UpdateContext
	{
		public UpdateContext()
		{
		}

		public string Name { get; set; }
		public string Owner { get; set; }
		public string Group { get; set; }
		public int Mode { get; set; }
	}
}
