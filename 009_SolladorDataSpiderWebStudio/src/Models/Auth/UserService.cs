/*
 * Wraps the user and group operations of the server's userManager service in callback-style
 * methods. Each public method builds a Request, posts it with StudioContext.PostCommandAsync to
 * "userManager", and in the response handler turns the first Result into DSUser, DSGroup, string
 * arrays or a bool through AuthUtil. The combined name lookup reads the first two Results instead.
 * The caller's callback is invoked only when one was given. Add and update requests share one
 * builder per entity, so user and group commands differ only in their command name. Nothing is
 * kept between calls, and every method is a single round trip.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
    public class UserService : BaseService, IUserService
    {
        public UserService(StudioContext studioContext)
            : base(studioContext)
        {

        }

        #region IUserService メンバ

        /// <summary>
        /// Sends every field of args as attributes of one user param. The callback receives the
        /// DSUser converted from the user param in the first result, not args itself.
        /// </summary>
        public void AddUser(UserArgs args, Action<DSUser> callback)
        {
            Request request = CreateUserCommandRequest("addUser", args);
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback(AuthUtil.ToDSUser(response.Results[0].GetParam("user")));
            }, true, true);
        }

        /// <summary>
        /// Group counterpart of AddUser, with the users and owners arrays flattened to comma
        /// strings by Concat before sending.
        /// </summary>
        public void AddGroup(GroupArgs args, Action<DSGroup> callback)
        {
            Request request = CreateGroupCommandRequest("addGroup", args);
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback(AuthUtil.ToDSGroup(response.Results[0].GetParam("group")));
            }, true, true);
        }

        /// <summary>
        /// Uses the same param layout as AddUser; only the command name differs.
        /// </summary>
        public void UpdateUser(UserArgs args, Action<DSUser> callback)
        {
            Request request = CreateUserCommandRequest("updateUser", args);
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback(AuthUtil.ToDSUser(response.Results[0].GetParam("user")));
            }, true, true);
        }

        public void UpdateGroup(GroupArgs args, Action<DSGroup> callback)
        {
            Request request = CreateGroupCommandRequest("updateGroup", args);
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback(AuthUtil.ToDSGroup(response.Results[0].GetParam("group")));
            }, true, true);
        }

        /// <summary>
        /// Only the name attribute is sent. The callback gets no data and runs once the response
        /// has arrived.
        /// </summary>
        public void DeleteUser(string name, Action callback)
        {
            Request request = Request.CreateCommand("deleteUser").Param("user").Attr("name", name).Request;
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback();
            }, true, true);
        }

        public void DeleteGroup(string name, Action callback)
        {
            Request request = Request.CreateCommand("deleteGroup").Param("group").Attr("name", name).Request;
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                    callback();
            }, true, true);
        }

        /// <summary>
        /// Each user param in the first result becomes one DSUser, in response order, and no user
        /// params gives an empty array. The conversion runs even when callback is null.
        /// </summary>
        public void GetUsers(Action<DSUser[]> callback)
        {
            Request request = Request.CreateCommand("getUsers").Request;
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                List<DSUser> userList = new List<DSUser>();
                foreach (Param p in response.Results[0].GetParams("user"))
                    userList.Add(AuthUtil.ToDSUser(p));

                if (callback != null)
                    callback(userList.ToArray());
            }, true, true);
        }

        /// <summary>
        /// Unlike GetUsers, the names arrive as the text of a single users param, which
        /// AuthUtil.Parse turns into the array. The command comes from a shared helper so
        /// GetUserAndGroupNames sends the identical command.
        /// </summary>
        public void GetUserNames(Action<string[]> callback)
        {
            Request request = new Request();
            request.AddCommand(CreateGetUserNamesCommand());
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    string text = result.GetParam("users").Text;
                    callback(AuthUtil.Parse(text));
                }
            }, true, true);
        }

        public void GetGroups(Action<DSGroup[]> callback)
        {
            Request request = Request.CreateCommand("getGroups").Request;
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                List<DSGroup> groupList = new List<DSGroup>();
                foreach (Param p in response.Results[0].GetParams("group"))
                    groupList.Add(AuthUtil.ToDSGroup(p));

                if (callback != null)
                    callback(groupList.ToArray());
            }, true, true);
        }

        public void GetGroupNames(Action<string[]> callback)
        {
            Request request = new Request();
            request.AddCommand(CreateGetGroupNamesCommand());
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    string text = result.GetParam("groups").Text;
                    callback(AuthUtil.Parse(text));
                }
            }, true, true);
        }

        /// <summary>
        /// Batches both name commands into one request, and the results are read by position.
        /// Results[0] answers getUserNames and Results[1] answers getGroupNames because that is the
        /// order the commands are added. Swapping the two AddCommand calls would swap the arrays
        /// handed to the callback.
        /// </summary>
        public void GetUserAndGroupNames(Action<string[], string[]> callback)
        {
            Request request = new Request();
            request.AddCommand(CreateGetUserNamesCommand());
            request.AddCommand(CreateGetGroupNamesCommand());
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    string[] userNameList = AuthUtil.Parse(result.GetParam("users").Text);

                    result = response.Results[1];
                    string[] groupNameList = AuthUtil.Parse(result.GetParam("groups").Text);

                    callback(userNameList, groupNameList);
                }
            }, true, true);
        }

        /// <summary>
        /// Both passwords travel as attributes of one password param. The reply is the text of the
        /// valid param parsed with bool.Parse, which accepts True or False in any case and throws
        /// FormatException on anything else. That parse happens before the null-callback check.
        /// </summary>
        public void ResetPassword(string currentPassword, string newPassword, Action<bool> callback)
        {
            Request request = Request.CreateCommand("resetPassword").Param("password").
                Attr("current", currentPassword).Attr("new", newPassword).Request;
            StudioContext.PostCommandAsync("userManager", request, response =>
            {
                bool valid = bool.Parse(response.Results[0].GetParam("valid").Text);
                if (callback != null)
                    callback(valid);
            }, true, true);
        }

        #endregion

        /// <summary>
        /// Shared by GetUserNames and GetUserAndGroupNames so both send the same command.
        /// </summary>
        private static Command CreateGetUserNamesCommand()
        {
            return new Command("getUserNames");
        }

        private static Command CreateGetGroupNamesCommand()
        {
            return new Command("getGroupNames");
        }

        /// <summary>
        /// Builds the user param shared by addUser and updateUser. Umask is sent through its
        /// ToString, and the other fields are passed through unchanged.
        /// </summary>
        private static Request CreateUserCommandRequest(string commandName, UserArgs args)
        {
            Request request = Request.CreateCommand(commandName).Param("user").
                Attr("name", args.Name).
                Attr("password", args.Password).
                Attr("primaryGroup", args.PrimaryGroup).
                Attr("umask", args.Umask.ToString()).
                Attr("desc", args.Description).Request;
            return request;
        }

        private static Request CreateGroupCommandRequest(string commandName, GroupArgs args)
        {
            Request request = Request.CreateCommand(commandName).Param("group").
                Attr("name", args.Name).
                Attr("desc", args.Description).
                Attr("users", Concat(args.Users)).
                Attr("owners", Concat(args.Owners)).Request;
            return request;
        }

        /// <summary>
        /// Appends a comma after every value, including the last. For example, {"a","b"} gives
        /// "a,b,", and a null or empty array gives "".
        /// </summary>
        private static string Concat(string[] values)
        {
            StringBuilder builder = new StringBuilder();

            if (values != null)
            {
                for (int i = 0, size = values.Length; i < size; i++)
                    builder.Append(values[i]).Append(",");
            }

            return builder.ToString();
        }
    }
}
