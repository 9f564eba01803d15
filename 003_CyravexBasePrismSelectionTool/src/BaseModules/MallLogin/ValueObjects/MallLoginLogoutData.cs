using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ValueObjects
{
    /// <summary>
    /// Holds the URIs and user agent a login dialog needs, and relays login/logout results to
    /// subscribers.
    /// </summary>
    public class MallLoginLogoutData
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MallLoginLogoutData" /> class.
        /// </summary>
        /// <param name="loginUri">The login URI.</param>
        /// <param name="logoutUri">The logout URI.</param>
        /// <param name="finalRedirect">The final redirect.</param>
        /// <param name="userAgent">The user agent.</param>
        /// <exception cref="ArgumentNullException"> loginUri</exception>
        public MallLoginLogoutData(Uri loginUri, Uri logoutUri, Uri finalRedirect,
            string userAgent)
        {
            // Only the login URI and user agent are checked here; the other URIs may be null, and
            // IsValid reports on that.
            if (null == loginUri)
            {
                throw new ArgumentNullException("loginUri");
            }

            // An empty user agent is rejected the same way as a null one.
            if (string.IsNullOrEmpty(userAgent))
            {
                throw new ArgumentNullException("userAgent");
            }

            LoginUri = loginUri;
            LogoutUri = logoutUri;
            FinalRedirect = finalRedirect;
            UserAgent = userAgent;
        }

        /// <summary>
        ///     Gets the login URI.
        /// </summary>
        /// <value>
        ///     The login URI.
        /// </value>
        public Uri LoginUri { get; }

        /// <summary>
        ///     Gets the logout URI.
        /// </summary>
        /// <value>
        ///     The logout URI.
        /// </value>
        public Uri LogoutUri { get; }

        /// <summary>
        ///     Gets the final redirect URI.
        /// </summary>
        /// <value>
        ///     The final redirect URI.
        /// </value>
        public Uri FinalRedirect { get; }

        /// <summary>
        ///     Gets the user agent.
        /// </summary>
        /// <value>
        ///     The user agent.
        /// </value>
        public string UserAgent { get; }

        /// <summary>
        ///     Prueft, ob die Uri's gefuellt sind
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            if (null == LoginUri)
            {
                return false;
            }

            if (null == LogoutUri)
            {
                return false;
            }

            if (null == FinalRedirect)
            {
                return false;
            }

            // Valid only when all three URIs are set and the user agent is non-empty.
            if (string.IsNullOrEmpty(UserAgent))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Raises the login logout changed.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="cookies">The cookies.</param>
        public void RaiseLoginLogoutChanged(LoginStatus status, string userName, object cookies)
        {
            LoginLogoutChanged?.Invoke(status, userName, cookies);
        }

        /// <summary>
        /// Handles login / logout
        /// </summary>
        public event Action<LoginStatus, string, object> LoginLogoutChanged;
    }
}
