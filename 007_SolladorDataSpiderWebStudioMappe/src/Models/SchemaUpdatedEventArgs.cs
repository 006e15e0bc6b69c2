/*
 * Event payload pairing a schema model with an integer index, both set once by the constructor.
 */
using System;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class SchemaUpdatedEventArgs : EventArgs
	{
		private readonly SchemaBaseModel schema;

		private readonly int index;

		#region Constructors

		/// <summary>
		/// Stores arguments unchecked; a null schema or negative index reaches handlers as given.
		/// </summary>
		public SchemaUpdatedEventArgs(SchemaBaseModel schema, int index)
		{
			this.schema = schema;
			this.index = index;
		}

		#endregion

		#region Properties

		public SchemaBaseModel Schema
		{
			get
			{
				return schema;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}

		#endregion
	}
}
