using System;
using UnityEngine;

namespace VALROVIA.Backend.OAuth
{
    /// <summary>
    /// An access token and the time it expires, in Unix seconds.
    /// </summary>
    [Serializable]
    public class AuthorizationToken
    {
        [SerializeField]
        private string accessToken;

        [SerializeField]
        private long expiresAt;

        public AuthorizationToken(string accessToken, long expiresAt)
        {
            this.accessToken = accessToken;
            this.expiresAt = expiresAt;
        }

        public string AccessToken => accessToken;

        public bool Expired => DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= expiresAt;
    }
}
