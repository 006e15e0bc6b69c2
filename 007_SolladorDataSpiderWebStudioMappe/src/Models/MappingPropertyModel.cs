/*
 * Represents a mapping input or output tied to a component's property. The component name and
 * property name are kept as string fields that Initialize registers under the two key constants,
 * and the properties read and write them back through the Fields collection by the same keys. The
 * constructors only pass the direction and optional ID on to the base class, and ToString lists
 * the ID, type and both names, one per line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class MappingPropertyModel : MappingIOModel
	{
		public const string KeyComponentName = "componentName";

		public const string KeyPropertyName = "propertyName";

		/// <summary>
		/// Read-only list made of "type" followed by the two key constants; Array.AsReadOnly stops
		/// callers from replacing its entries.
		/// </summary>
		public static readonly IEnumerable<string> ATTRIBUTE_NAMES = Array.AsReadOnly(new[]
		{
			"type",
			KeyComponentName,
			KeyPropertyName
		});

		/// <summary>
		/// プロパティの初期化を行います。
		/// </summary>
		/// <param name="inputOutput">入出力数</param>
		public MappingPropertyModel(InputOutput inputOutput)
			: base(inputOutput)
		{
		}

		/// <summary>
		/// プロパティマッピングの初期化を行います。
		/// </summary>
		/// <param name="inputOutput">入出力数</param>
		/// <param name="id">プロパティマッピングのID</param>
		public MappingPropertyModel(InputOutput inputOutput, string id)
			: base(inputOutput, id)
		{
		}

		protected override void Initialize()
		{
			// Base fields are added first, then the two string fields under the keys that
			// ComponentName and PropertyName look up.
			base.Initialize();
			AddField(new StringField(KeyComponentName, ""));
			AddField(new StringField(KeyPropertyName, ""));
		}

		/// <summary>
		/// コンポーネント名。
		/// </summary>
		public string ComponentName
		{
			get
			{
				// The cast relies on the field registered under this key in Initialize holding a
				// string.
				return (string)this.Fields[KeyComponentName].Value;
			}
			set
			{
				this.Fields[KeyComponentName].Value = value;
			}
		}

		/// <summary>
		/// プロパティ名。
		/// </summary>
		public string PropertyName
		{
			get
			{
				return (string)this.Fields[KeyPropertyName].Value;
			}
			set
			{
				this.Fields[KeyPropertyName].Value = value;
			}
		}

		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			buf.Append("id = ").AppendLine(ID);
			buf.Append("type = ").AppendLine(Type);
			buf.Append("componentName = ").AppendLine(ComponentName);
			buf.Append("propertyName = ").AppendLine(PropertyName);
			return buf.ToString();
		}
	}
}
