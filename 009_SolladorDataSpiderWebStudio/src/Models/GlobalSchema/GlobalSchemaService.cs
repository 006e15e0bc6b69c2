/*
 * Sends global schema commands to the "globalSchemaManager" target through
 * StudioContext.PostCommandAsync and passes results to callbacks once the response arrives. Each
 * method builds one command with the RequestBuilder chain. Read methods parse Results[0], turning
 * "globalSchemaItem" params into GlobalSchema objects through ToSchema, while write methods only
 * signal completion. Booleans and ints go out as their ToString forms and are parsed back on
 * receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.GlobalSchema
{
	public class GlobalSchemaService : BaseService, IGlobalSchemaService
	{
		public GlobalSchemaService(StudioContext context)
			: base(context)
		{
		}


		public void UpsertGlobalSchema(string name, string schema, string projectName, string projectOwner, bool projectShared, string scriptName, string componentName, bool input, Action callback)
		{
			// Booleans are sent through string concatenation, so true goes out as "True" and false
			// as "False".
			Request request = Request.CreateCommand("upsertGlobalSchema")
								  .Param("schema")
								  .Attr("name", name)
								  .Attr("schema", schema)
								  .Attr("projectName", projectName)
								  .Attr("projectOwner", projectOwner)
								  .Attr("projectShared", "" + projectShared)
								  .Attr("script", scriptName)
								  .Attr("component", componentName)
								  .Attr("input", "" + input)
								  .Request;

			// Signals completion only; the response body is not read.
			StudioContext.PostCommandAsync("globalSchemaManager", request,
			                               response =>
			                               	{
			                               		if (callback != null)
			                               			callback();
			                               	});
		}

		public void GetGlobalSchema(string name, Action<GlobalSchema> callback)
		{
			var request = Request.CreateCommand("getGlobalSchema")
								  .Param("schema")
								  .Attr("name", name)
								  .Request;

			this.StudioContext.PostCommandAsync("globalSchemaManager", request, (response) =>
			{
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				var globalSchemaParam = result.GetParam("globalSchemaItem");
				// A missing globalSchemaItem gives a null schema, which the callback must handle
				// as no schema.
				var globalSchema = (globalSchemaParam == null) ? null : ToSchema(globalSchemaParam);

				callback(globalSchema);
			});
		}

		/// <summary>
		/// Convert.ToBoolean and Convert.ToInt32 return false and 0 for a null string, so missing
		/// projectShared or mode values become those defaults. A malformed value that is present
		/// throws FormatException.
		/// </summary>
		private static GlobalSchema ToSchema(Param param)
		{
			return new GlobalSchema
					 {
						 Name = param["name"],
						 Schema = param["schema"],
						 ProjectName = param["projectName"],
						 ProjectOwner = param["projectOwner"],
						 ProjectShared = Convert.ToBoolean(param["projectShared"]),
						 Script = param["script"],
						 Component = param["component"],
						 Io = param["category"],
						 Owner = param["owner"],
						 Group = param["group"],
						 Mode = Convert.ToInt32(param["mode"])
					 };
		}

		public void GetGlobalSchemaList(Action<GlobalSchema[]> callback)
		{
			var request = Request.CreateCommand("getGlobalSchemaList").Request;

			this.StudioContext.PostCommandAsync("globalSchemaManager", request, (response) =>
			{
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				// One GlobalSchema per "globalSchemaItem" param, in response order.
				var schemas = result.GetParams("globalSchemaItem").Select(ToSchema).ToArray();

				callback(schemas);
			});
		}

		public void DeleteGlobalSchemas(List<GlobalSchema> schemas, Action callback)
		{
			Request.RequestBuilder builder = Request.CreateCommand("deleteGlobalSchemas");
			// Each schema adds another "schema" param with its name to the same command, so all
			// deletions go in one request; an empty list sends the command with no params.
			schemas.ForEach(schema => builder.Param("schema").Attr("name", schema.Name));

			this.StudioContext.PostCommandAsync("globalSchemaManager", builder.Request,
						(response) =>
						{
							if (callback != null)
								callback();
						});
		}

		public void UpdateGlobalSchema(UpdateContext context, Action callback)
		{
			// Mode is sent as its decimal string, so 7 becomes "7".
			var request = Request.CreateCommand("updateGlobalSchema")
								  .Param("context")
								  .Attr("name", context.Name)
								  .Attr("owner", context.Owner)
								  .Attr("group", context.Group)
								  .Attr("mode", Convert.ToString(context.Mode))
								  .Request;

			this.StudioContext.PostCommandAsync("globalSchemaManager", request, (response) =>
			{
				if (callback != null)
					callback();
			});
		}

		public void CanWriteToTheGlobalSchema(string name, Action<bool> callback)
		{
			var request = Request.CreateCommand("canWriteToTheGlobalSchema")
								  .Param("schema")
								  .Attr("name", name)
								  .Request;

			this.StudioContext.PostCommandAsync("globalSchemaManager", request, (response) =>
			{
				if (callback == null)
				{
					return;
				}

				var result = response.Results[0];
				// Unlike the resource CanWrite, this flag is read from the "value" attribute of
				// the canWrite param and parsed with Boolean.Parse.
				var value = Boolean.Parse(result.GetParam("canWrite")["value"]);
				callback(value);
			});
		}

		public void GetReferringProjectRepositoryPaths(string globalSchemaName, Action<string[]> callback)
		{
			var request = Request.CreateCommand("getReferringProjectRepositoryPaths")
								  .Param("schema")
								  .Attr("name", globalSchemaName)
								  .Request;

			this.StudioContext.PostCommandAsync("globalSchemaManager", request, (response) =>
			{
				if (callback == null)
					return;

				var result = response.Results[0];
				// One entry per "path" param, taken from its value attribute, in response order.
				string[] paths = (result.GetParams("path").Select(pathParam => pathParam["value"])).ToArray();

				callback(paths);
			});
		}

		public void RecordGlobalSchemaUpdateLogs(List<LogData> logData)
		{
			Request.RequestBuilder builder = Request.CreateCommand("recordGlobalSchemaUpdateLogs");
			// Each LogData becomes a "data" param. Project is already the expression built by
			// ToProjectExpression, and Broken goes out as "True" or "False".
			logData.ForEach(data => builder.Param("data")
									  .Attr("project", data.Project)
									  .Attr("script", data.Script)
									  .Attr("mapper", data.Mapper)
									  .Attr("result", data.Result)
									  .Attr("broken", Convert.ToString(data.Broken)));

			Request request = builder.Request;
			// Sent without waiting for a result: the caller gets no callback and the handler
			// ignores the response.
			StudioContext.PostCommandAsync("globalSchemaManager", request,
			                          response =>
			                          	{
			                          	},
			                          true, true);
		}
	}
}
