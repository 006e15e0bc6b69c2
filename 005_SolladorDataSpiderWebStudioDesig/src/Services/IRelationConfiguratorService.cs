/*
 * Service that returns the RelationConfigurator for a given RelationType on each call.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using Sollador.DataSpider.Framework.Services;

	public interface IRelationConfiguratorService : IService
	{
		Models.Script.RelationConfigurator GetRelationConfig(Models.Script.RelationType type);
	}
}
