/*
 * Detects the table shape: a "table" element with one "row" child whose children are all leaf
 * "column" elements. None of these carry attributes or namespace declarations. A row with no
 * columns also matches.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public static class SchemaUtil
	{
		public static bool IsTableModelSchema(this SchemaElementModel element)
		{
			if (element.QName == "table"
				&& element.Elements.ChildCount == 1
				&& element.Attributes.ChildCount == 0
				&& element.Namespaces.ChildCount == 0)
			{
				SchemaElementModel row = element.Elements[0];
				if (row.QName == "row"
					&& row.Attributes.ChildCount == 0
					&& row.Namespaces.ChildCount == 0)
				{
					foreach (SchemaElementModel child in row.Elements)
					{
						if (child.QName != "column"
							|| child.Elements.ChildCount != 0
							|| child.Attributes.ChildCount != 0
							|| child.Namespaces.ChildCount != 0)
							return false;
					}

					return true;
				}
			}

			return false;
		}
	}
}
