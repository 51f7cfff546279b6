/*
 * Adds a Bearer header built from the manager's current token whenever a request is authenticated.
 */
using System.Collections.Generic;
using VALROVIA.Backend.Authenticator;

namespace VALROVIA.Backend.OAuth
{
    /// <summary>
    /// Authenticates requests with the manager's current token, read afresh on every call.
    /// </summary>
    public class OAuthenticator : IAuthenticator
    {
        private readonly IOAuthManager oAuthManager;

        public OAuthenticator(IOAuthManager oAuthManager)
        {
            this.oAuthManager = oAuthManager;
        }

        /// <summary>
        /// False when there is no token, or when the current Unix second has reached its expiry.
        /// </summary>
        public bool CanAuthenticate => oAuthManager.CurrentToken != null && !oAuthManager.CurrentToken.Expired;

        public void AuthenticateRequestHeaders(Dictionary<string, string> headers)
        {
            // Reads CurrentToken without a null check, so CanAuthenticate should be checked first.
            // Any existing Authorization header is replaced.
            headers["Authorization"] = "Bearer " + oAuthManager.CurrentToken.AccessToken;
        }
    }
}
