/*
 * Represents a group and its users, owners and timestamps. The only way to build one is through
 * the nested DSGroupBuilder, which holds a single instance and writes straight into its private
 * fields. The name is stored without any check. Users and Owners hand out copies made by ToArray,
 * so callers cannot change the lists. The Group property returns the same live instance, so
 * builder calls made afterwards still change it. Duplicate users or owners are kept. Created and
 * Modified stay 0 unless they are set.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	public class DSGroup
	{
		private readonly string name;
		private string desc;
		private long created;
		private long modified;
		private readonly List<string> users = new List<string>();
		private readonly List<string> owners = new List<string>();

		private DSGroup(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string Description
		{
			get
			{
				return desc;
			}
		}

		public string[] Users
		{
			get
			{
				return users.ToArray();
			}
		}

		public string[] Owners
		{
			get
			{
				return owners.ToArray();
			}
		}

		public long Created
		{
			get
			{
				return created;
			}
		}

		public long Modified
		{
			get
			{
				return modified;
			}
		}

		public static DSGroupBuilder Create(string name)
		{
			return new DSGroupBuilder(name);
		}

		public class DSGroupBuilder
		{

			private readonly DSGroup group;

			public DSGroupBuilder(string name)
			{
				this.group = new DSGroup(name);
			}

			public DSGroupBuilder Desc(string desc)
			{
				group.desc = desc;
				return this;
			}

			public DSGroupBuilder User(string user)
			{
				group.users.Add(user);
				return this;
			}

			public DSGroupBuilder Owner(string owner)
			{
				group.owners.Add(owner);
				return this;
			}

			public DSGroupBuilder Created(long created)
			{
				group.created = created;
				return this;
			}

			public DSGroupBuilder Modified(long modified)
			{
				group.modified = modified;
				return this;
			}


			public DSGroup Group
			{
				get
				{
					return group;
				}
			}
		}
	}


}
