/*
 * Defines MappingType with four mapping kinds, and the PropertyMapping contract. A mapping builds
 * a Property from fields, creates its own fields, reads a field value back from a property and
 * copies itself.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	public enum MappingType {
		Document,
		Variable,
		Merge,
		CustomLogic,
	}

	public interface PropertyMapping {
		PropertyType Type { get; }
		string Name { get; }
		string Converter { get; set; }
		Property CreateProperty(params IField[] fields);
		IField[] CreateFields();
		string[] FieldNames { get; }
		string GetFieldValue(IField field, Property property);
		PropertyMapping Copy();
	}
}
