namespace Sollador.DataSpider.WebStudio.Models.Auth
{
    /// <summary>
    /// Numeric values are fixed and may be exchanged with the server, so do not renumber.
    /// </summary>
    public enum LoginStatus
    {
        /// <summary>
        /// The login was successful.
        /// </summary>
        Success         = 0,
        /// <summary>
        /// The login failed.
        /// </summary>
        NotAuthenticated = 1,
        /// <summary>
        /// Occurs when the login was successful but something is preventing the user from viewing the Studio.
        /// </summary>
        Error           = 2,
    }
}
