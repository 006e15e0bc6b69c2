/*
 * Carries the login result, user and final callback through the post-login steps that
 * LoginSequence runs, together with repository and team-development flags.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LoginContext
    {
        public LoginResult Result { get; set; }

        public DSUser LoginUser { get; set; }

        public bool IsRepositoryAvailable { get; set; }

        public bool IsTeamDevelopmentEnabled { get; set; }

        public Action<LoginResult, StudioContext> Callback { get; set; }
    }
}
