/*
 * Imports and exports structured-text definitions through one shared instance by posting "import"
 * and "export" commands to the "structuredTextDefinitionManager" endpoint. The type and operation
 * are turned into request strings by the extension helpers, which throw on unknown values before
 * anything is sent. Import turns the response's "property" params into a TreeProperty, and export
 * flattens a TreeProperty into repeated "property" params. Both report completion only through the
 * optional callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.StructuredText
{
	public class StructuredTextDefinitionManager
	{
		/// <summary>
		/// Created eagerly, and the constructor is private, so Instance is the only way to reach
		/// the manager.
		/// </summary>
		private static readonly StructuredTextDefinitionManager Self = new StructuredTextDefinitionManager();

		public static StructuredTextDefinitionManager Instance => Self;

		private StructuredTextDefinitionManager()
		{
		}

		public void Import(StructuredTextType type, OperationMode operation, string path, Action<Properties.TreeProperty> callback)
		{
			Request request = Request.CreateCommand("import").Param("type", type.ToTypeString()).Param("operation", operation.ToOperationString())
				.Param("path", path)
				.Request;
			StudioContext.PostCommandAsync("structuredTextDefinitionManager", request, delegate(Response response)
			{
				// Reads only the first result; each "property" param becomes a field named by its
				// "key" attribute, with the element text as its value.
				List<Properties.PropertyField> list = response.Results[0].GetParams("property").Select((Param propParam) => new Properties.PropertyField(propParam["key"], propParam.Text)).ToList();
				// The field named "type" becomes the tree's root, and First throws if the response
				// has no such field.
				Properties.TreeProperty treeProperty = new Properties.TreeProperty(list.First((Properties.PropertyField f) => f.AttributeName == "type"), Properties.TreeProperty.CreateNodesFromPropertyFields(list.ToArray()));
				if (callback != null)
				{
					callback(treeProperty);
				}
			}, true, true);
		}

		public void Export(StructuredTextType type, OperationMode operation, string path, Properties.TreeProperty treeProperty, Action callback)
		{
			Request.RequestBuilder requestBuilder = Request.CreateCommand("export").Param("type", type.ToTypeString()).Param("operation", operation.ToOperationString())
				.Param("path", path);
			foreach (Properties.PropertyField property in treeProperty.GetFields())
			{
				// Each field adds its own "property" element, and Attr puts the field name as
				// "key" on the param just added, mirroring what Import reads back.
				requestBuilder.Param("property", property.TypedValue).Attr("key", property.Name);
			}
			StudioContext.PostCommandAsync("structuredTextDefinitionManager", requestBuilder.Request, delegate(Response response)
			{
				if (callback != null)
				{
					callback();
				}
			}, true, true);
		}
	}
}
