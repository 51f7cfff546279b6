/*
 * IOAuthManager implementation that never contacts a server. Authenticate and RefreshToken raise
 * AuthorizationTokenReady with a token set in the inspector, unless the error flag is on, in which
 * case no event fires at all.
 */
using System;
using UnityEngine;
using VALROVIA.Backend.OAuth;

namespace TalreLin.AccountServices.Backend
{
    [Serializable]
    public class OAuthManagerStub : IOAuthManager
    {
        public event AuthorizationTokenEvent AuthorizationTokenReady;
        public event AuthenticationEvent AuthenticationCancelled;

        [SerializeField]
        AuthorizationToken token;

        [SerializeField]
        OAuthSettings settings;

        /// <summary>
        /// When true, callers waiting on the token event never hear back from Authenticate or
        /// RefreshToken.
        /// </summary>
        [SerializeField]
        bool error;

        public OAuthSettings Settings => settings;
        public AuthorizationToken CurrentToken { 
            get => token;
            set => token = value;
        }

        /// <summary>
        /// Returns this instance itself, because it wraps no other manager.
        /// </summary>
        public IOAuthManager BaseManager => this;

        public void Authenticate()
        {
            if (!error)
                AuthorizationTokenReady?.Invoke(token);
        }

        public void CancelAuthentication()
        {
            AuthenticationCancelled?.Invoke();
        }

        public void RefreshToken()
        {
            if (!error)
                AuthorizationTokenReady?.Invoke(token);
        }

        public void RevokeToken()
        {
        }
    }
}
