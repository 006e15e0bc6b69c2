/*
 * Wraps the studio's global resource commands: each public method builds a Request, posts it
 * asynchronously to the "globalResourceManager" target and, in the response handler, turns
 * Results[0] into model objects for the caller's callback. Config load and save use resource URLs
 * under "globalResourceManager/config/{name}/{type}" instead, with the XML converted by
 * GlobalResourceConfigSerializer. Results arrive only through callbacks, so follow-up work belongs
 * inside them, not after the call returns. InitCategories is the one method that keeps state: it
 * fills Categories with a Category → ModuleItems → ModuleItem → ResourceMetaData tree built by the
 * nested CategoryUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{

	public class GlobalResourceService : BaseService, IGlobalResourceService
	{
		public GlobalResourceService(StudioContext context) : base(context)
		{

		}

		/// <summary>
		/// Null until the InitCategories response has been handled, and replaced as a whole by each
		/// later InitCategories call.
		/// </summary>
		public Category[] Categories { get; private set; }

		/// <summary>
		/// The callback runs only after Categories has been assigned, so code that reads Categories
		/// belongs inside it; a null callback is checked and skipped.
		/// </summary>
		public void InitCategories(Action callback)
		{
			var request = Request.CreateCommand("getCategories").Request;

			CommandUtil.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				// The whole tree comes from the single "categories" param of the first result.
				var categoriesParam = response.Results[0].GetParam("categories");
				Categories = CategoryUtil.CreateCategories(categoriesParam);
				if (callback != null)
					callback();
			});
		}

		public void GetGlobalResourceList(Action<GlobalResource[]> callback)
		{
			var request = new Request();
			request.AddCommand(new Command("getGlobalResourceList"));

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				// A null callback skips parsing, and the response is discarded.
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				var resourceList = new List<GlobalResource>();
				// Builds one GlobalResource per "globalDataResourceItem" param. The counters go
				// through int.Parse, so a missing or non-numeric value throws inside the handler.
				// poolType goes through ToPoolType, so "2" becomes PoolType.Limited.
				foreach (var item in result.GetParams("globalDataResourceItem"))
				{
					var resource = new GlobalResource
					{
						Name = item["name"],
						Type = item["type"],
						ModuleName = item["moduleName"],
						ModuleLabel = item["moduleLabel"],
						ResourceName = item["resourceName"],
						ResourceLabel = item["resourceLabel"],
						Owner = item["owner"],
						CurrentLoad = int.Parse(item["currentLoad"]),
						PassiveSize = int.Parse(item["passiveSize"]),
						MaxCapacity = int.Parse(item["maxCapacity"]),
						PoolType = ToPoolType(int.Parse(item["poolType"])),
					};
					resourceList.Add(resource);
				}

				callback(resourceList.ToArray());
			});
		}

		public void GetResourceMetaData(string moduleName, string resourceName, Action<ResourceMetaData> callback)
		{
			// One command with a "resource" param that carries moduleName and resourceName as
			// attributes.
			var request = Request.CreateCommand("getResourceMetaData")
								  .Param("resource")
								  .Attr("moduleName", moduleName)
								  .Attr("resourceName", resourceName)
								  .Request;

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				var resourceParam = result.GetParam("resource");

				// poolSupported and globalResource are read with bool.Parse, which accepts "true"
				// or "false" in any letter case and throws on anything else.
				var resourceMetaData = new ResourceMetaData(
					resourceParam["moduleName"],
					resourceParam["moduleLabel"],
					resourceParam["resourceName"],
					resourceParam["resourceLabel"],
					bool.Parse(resourceParam["poolSupported"]),
					bool.Parse(resourceParam["globalResource"]));

				callback(resourceMetaData);
			});
		}

		public void GetGlobalResourceNames(Action<string[]> callback)
		{
			var request = new Request().Command(new Command("getGlobalResourceNames"));

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				var result = response.Results[0];
				var names = new List<string>();
				// Takes the text content of each "name" param, not an attribute, in response
				// order.
				foreach (var nameParam in result.GetParams("name"))
				{
					names.Add(nameParam.Text);
				}

				callback(names.ToArray());
			});
		}

		public void LoadResourceConfig(GlobalResourceConfig config, Action<GlobalResourceConfig> callback)
		{
			// Both parts are escaped with Uri.EscapeDataString, so a name containing "/" or ";"
			// stays one path segment. For example, name "a b" with type "T" gives
			// "globalResourceManager/config/a%20b/T".
			var uri = string.Format("globalResourceManager/config/{0}/{1}", Uri.EscapeDataString(config.Name), Uri.EscapeDataString(config.Type));
			CommandUtil.GetResourceAsync(uri, (xml) =>
			{
				// The passed config is filled in place and handed back, so the callback receives
				// the same instance the caller supplied.
				GlobalResourceConfigSerializer.Deserialize(config, xml);
				callback(config);
			});
		}

		public void SaveResourceConfig(ResourceUpdateArgs args, Action callback)
		{
			string url = null;
			// IsRenameRequesting is true only when OriginalName is non-empty and differs from
			// Config.Name. The URL then addresses the old name and carries the new one as a
			// ;renameTo= parameter, so old "r1", new "r2" and type "T" give
			// ".../config/r1/T;renameTo=r2".
			if (args.IsRenameRequesting)
			{
				url = string.Format("globalResourceManager/config/{0}/{1};renameTo={2}",
					Uri.EscapeDataString(args.OriginalName),
					Uri.EscapeDataString(args.Config.Type),
					Uri.EscapeDataString(args.Config.Name));
			}
			else
			{
				url = string.Format("globalResourceManager/config/{0}/{1}",
					Uri.EscapeDataString(args.Config.Name),
					Uri.EscapeDataString(args.Config.Type));
			}

			// The serialized config is the request body; the response content is not inspected.
			CommandUtil.PostResourceAsync(url, GlobalResourceConfigSerializer.Serialize(args.Config), response =>
			{
				if (callback != null)
					callback();
			});
		}

		public void DeleteGlobalResources(GlobalResource[] resources, Action callback)
		{
			// make command
			var command = new Command("deleteGlobalResources");
			// Each resource becomes its own "resource" param, identified by name and type, under
			// one command, so the whole batch is deleted in a single request.
			foreach (var resource in resources)
			{
				var resourceParam = new Param("resource")
							   .Attr("name", resource.Name)
							   .Attr("type", resource.Type);

				command.AddParam(resourceParam);
			}

			var request = new Request();
			request.AddCommand(command);

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				callback();
			});
		}

		public void GetSecurityInfo(string name, string type, Action<SecurityInfo> callback)
		{
			var request = Request.CreateCommand("getSecurityInfo")
								  .Param("resource")
								  .Attr("name", name)
								  .Attr("type", type)
								  .Request;

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				var result = response.Results[0];
				var securityInfoParam = result.GetParam("securityInfo");

				// mode goes through int.Parse, so the response must hold a decimal integer there.
				if (callback != null)
					callback(new SecurityInfo()
					{
						Owner = securityInfoParam["owner"],
						Group = securityInfoParam["group"],
						Mode = int.Parse(securityInfoParam["mode"])
					});
			});
		}

		public void UpdateSecurityInfo(string name, string type, SecurityInfo securityInfo, Action callback)
		{
			// One command carries two params: "resource" identifies the target, and "securityInfo"
			// carries the new owner, group and mode, with Mode sent as its decimal string.
			var request = Request.CreateCommand("updateSecurityInfo")
								  .Param("resource")
								  .Attr("name", name)
								  .Attr("type", type)
								  .Param("securityInfo")
								  .Attr("owner", securityInfo.Owner)
								  .Attr("group", securityInfo.Group)
								  .Attr("mode", securityInfo.Mode.ToString())
								  .Request;

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				if (callback != null)
					callback();
			});
		}

		public void RestartPool(GlobalResource[] resources, Action callback)
		{
			// make command
			var command = new Command("restartPool");
			// Batches the same way as DeleteGlobalResources, with one "resource" param per pool,
			// all in one command.
			foreach (var resource in resources)
			{
				var resourceParam = new Param("resource")
							   .Attr("name", resource.Name)
							   .Attr("type", resource.Type);

				command.AddParam(resourceParam);
			}

			var request = new Request().Command(command);

			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				if (callback != null)
					callback();
			});
		}

		public void CanWrite(string name, string type, Action<bool> callback)
		{
			var request = Request.CreateCommand("canWrite")
								  .Param("resource")
								  .Attr("name", name)
								  .Attr("type", type)
								  .Request;


			this.StudioContext.PostCommandAsync("globalResourceManager", request, (response) =>
			{
				// The answer is the text content of the "canWrite" param, parsed with bool.Parse.
				if (callback != null)
					callback(bool.Parse(response.Results[0].GetParam("canWrite").Text));
			});
		}

		/// <summary>
		/// Maps the numeric poolType code to the enum: 0 is Disabled, 1 Unlimited and 2 Limited.
		/// Any other value, such as 3, throws ArgumentException, which ends the loop in
		/// GetGlobalResourceList before its callback runs.
		/// </summary>
		private static PoolType ToPoolType(int val)
		{
			switch (val)
			{
				case 0: return PoolType.Disabled;
				case 1: return PoolType.Unlimited;
				case 2: return PoolType.Limited;
				default: throw new ArgumentException("Unknown Pool Type : " + val);
			}
		}

		/// <summary>
		/// Turns the categories param into the object tree; each level walks its named child params
		/// and adds each built child to its parent.
		/// </summary>
		private static class CategoryUtil
		{
			public static Category[] CreateCategories(Param categoriesParam)
			{
				var categoryList = new List<Category>();
				foreach (var categoryParam in categoriesParam.GetParams())
				{
					var category = new Category(categoryParam["name"], categoryParam["displayName"]);
					AddModuleItems(category, categoryParam);
					categoryList.Add(category);
				}
				return categoryList.ToArray();
			}

			private static void AddModuleItems(Category category, Param categoryParam)
			{
				foreach (var moduleItemsParam in categoryParam.GetParams("moduleItems"))
				{
					var moduleItems = new ModuleItems(moduleItemsParam["label"]);
					AddModuleItem(moduleItems, moduleItemsParam);
					category.AddModuleItems(moduleItems);
				}
			}

			private static void AddModuleItem(ModuleItems moduleItems, Param moduleItemsParam)
			{
				foreach (var moduleItemParam in moduleItemsParam.GetParams("moduleItem"))
				{
					var moduleItem = new ModuleItem(moduleItemParam["name"], moduleItemsParam["label"]);
					AddResource(moduleItem, moduleItemParam);
					moduleItems.AddModuleItem(moduleItem);
				}
			}

			private static void AddResource(ModuleItem moduleItem, Param moduleItemParam)
			{
				foreach (var resourceParam in moduleItemParam.GetParams("resource"))
				{
					// Module name and label come from the enclosing ModuleItem, not from the
					// resource param, so every resource under one moduleItem shares them.
					moduleItem.AddResource(new ResourceMetaData(moduleItem.Name, moduleItem.Label,
						resourceParam["name"],
						resourceParam["label"],
						bool.Parse(resourceParam["poolSupported"]),
						bool.Parse(resourceParam["globalResource"])));
				}
			}
		}
	}
}
