/*
 * User and group administration through callbacks: add, update and delete, listing full objects or
 * only names, and password reset.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IUserService : IService
    {
        void AddUser(UserArgs args, Action<DSUser> callback);
        void AddGroup(GroupArgs args, Action<DSGroup> callback);
        void UpdateUser(UserArgs args, Action<DSUser> callback);
        void UpdateGroup(GroupArgs args, Action<DSGroup> callback);
        void DeleteUser(string name, Action callback);
        void DeleteGroup(string name, Action callback);
        void GetUsers(Action<DSUser[]> callback);
        void GetUserNames(Action<string[]> callback);
        void GetGroups(Action<DSGroup[]> callback);
        void GetGroupNames(Action<string[]> callback);
        /// <summary>
        /// Returns user names and group names together in one callback.
        /// </summary>
        void GetUserAndGroupNames(Action<string[], string[]> callback);
        /// <summary>
        /// Reports through a bool whether the password change went through.
        /// </summary>
        void ResetPassword(string currentPassword, string newPassword, Action<bool> callback);
    }
}
