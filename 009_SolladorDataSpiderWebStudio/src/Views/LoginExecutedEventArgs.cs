/*
 * Immutable event data that pairs a login result with its studio context. LoginViewModel raises
 * it, and when the login itself fails the context is null.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LoginExecutedEventArgs : EventArgs
    {
        private readonly LoginResult result;
        private readonly StudioContext context;

        public LoginExecutedEventArgs(LoginResult result, StudioContext context)
        {
            this.result = result;
            this.context = context;
        }

        public LoginResult Result
        {
            get
            {
                return this.result;
            }
        }

        public StudioContext Context
        {
            get
            {
                return this.context;
            }
        }
    }
}
