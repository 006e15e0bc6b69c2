/*
 * Represents a user: name, root flag, primary group, umask, description, member groups and groups
 * in charge. DSUserBuilder creates one instance at construction and fills its private fields
 * through chained calls, and the User property then returns that same instance. The name is the
 * only value checked: it is validated when the builder is created. Umask stays null unless the
 * builder's Umask method is called. The array properties return fresh copies.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	/// <summary>
	/// <code>DSUser</code> represents user information which contains user's name, groups and umask.
	/// </summary>
	public class DSUser
	{
		private readonly string name;
		private bool root;
		private string primaryGroup;
		private Umask umask;
		private string desc;
		private readonly List<string> groups = new List<string>();
		private readonly List<string> groupsInCharge = new List<string>();

		/// <summary>
		/// Both a null and an empty name raise ArgumentNullException, so an empty name gets the
		/// same exception type as a null one.
		/// </summary>
		private DSUser(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}

		public static DSUserBuilder Create(string name)
		{
			return new DSUserBuilder(name);
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public bool IsRoot
		{
			get
			{
				return root;
			}
		}

		public string PrimaryGroup
		{
			get
			{
				return primaryGroup;
			}
		}

		public Umask Umask
		{
			get
			{
				return umask;
			}
		}

		public string Description
		{
			get
			{
				return desc;
			}
		}

		public string[] Groups
		{
			get
			{
				return groups.ToArray();
			}
		}

		public string[] GroupsInCharge
		{
			get
			{
				return groupsInCharge.ToArray();
			}
		}

		/// <summary>
		/// Uses string.Equals, which is ordinal and case-sensitive, so "Admin" and "admin" count as
		/// different users.
		/// </summary>
		public bool IsSameUser(string userName)
		{
			if (string.IsNullOrEmpty(userName))
			{
				new ArgumentNullException("userName");
			}
			return name.Equals(userName);
		}

		/// <summary>
		/// Searches only the member group list, not PrimaryGroup or GroupsInCharge, and compares
		/// case-sensitively through List.Contains.
		/// </summary>
		public bool ContainsGroup(string group)
		{
			if (string.IsNullOrEmpty(group))
			{
				new ArgumentNullException("group");
			}
			return groups.Contains(group);
		}

		public class DSUserBuilder
		{
			private readonly DSUser user;

			public DSUserBuilder(string name)
			{
				this.user = new DSUser(name);
			}

			public DSUserBuilder Root(bool root)
			{
				user.root = root;
				return this;
			}

			public DSUserBuilder PrimaryGroup(string primaryGroup)
			{
				user.primaryGroup = primaryGroup;
				return this;
			}

			/// <summary>
			/// Takes the raw integer and wraps it without validation. AuthUtil passes the server's
			/// "umask" value straight through.
			/// </summary>
			public DSUserBuilder Umask(int mode)
			{
				user.umask = new Umask(mode);
				return this;
			}

			public DSUserBuilder Desc(string desc)
			{
				user.desc = desc;
				return this;
			}

			public DSUserBuilder Group(string group)
			{
				user.groups.Add(group);
				return this;
			}

			public DSUserBuilder GroupInCharge(string groupInCharge)
			{
				user.groupsInCharge.Add(groupInCharge);
				return this;
			}

			public DSUser User
			{
				get
				{
					return user;
				}
			}
		}
	}
}
