/*
 * Converts the Param records that the server sends back into DSUser and DSGroup objects by feeding
 * each field to their builders, and splits comma-separated name lists with Parse.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	public static class AuthUtil
	{
		private static readonly char[] delimiter = new char[] { ',' };

		/// <summary>
		/// Numeric and boolean fields go through bool.Parse and int.Parse, so malformed text there
		/// throws a FormatException. A null or empty "name" is rejected by the DSUser constructor.
		/// </summary>
		public static DSUser ToDSUser(Param userParam)
		{
			DSUser.DSUserBuilder builder = DSUser.Create(userParam["name"]);
			builder.Root(bool.Parse(userParam["root"])).Umask(int.Parse(userParam["umask"]));
			builder.PrimaryGroup(userParam["primaryGroup"]).Desc(userParam["desc"]);
			foreach (string groupInCharge in Parse(userParam["groupsInCharge"]))
			{
				builder.GroupInCharge(groupInCharge);
			}
			foreach (string group in Parse(userParam["groups"]))
			{
				builder.Group(group);
			}

			return builder.User;
		}

		public static DSGroup ToDSGroup(Param groupParam)
		{
			DSGroup.DSGroupBuilder builder = DSGroup.Create(groupParam["name"]).Desc(groupParam["desc"]);
			foreach (string user in Parse(groupParam["users"]))
			{
				builder.User(user);
			}
			foreach (string owner in Parse(groupParam["owners"]))
			{
				builder.Owner(owner);
			}
			// Created and modified are parsed as long values and stored without any conversion.
			builder.Created(long.Parse(groupParam["created"])).Modified(long.Parse(groupParam["modified"]));
			return builder.Group;
		}

		/// <summary>
		/// Splits on commas and drops empty pieces but keeps spaces: "a,,b," gives ["a","b"], "a,
		/// b" gives ["a"," b"], and "" gives an empty array. A null argument throws, because Split
		/// is called on it.
		/// </summary>
		public static string[] Parse(string names)
		{
			return names.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
