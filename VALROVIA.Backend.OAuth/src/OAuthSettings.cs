using System;
using System.Collections.Generic;

namespace VALROVIA.Backend.OAuth
{
    [Serializable]
    public class OAuthSettings
    {
        public enum AndroidBrowserSettings { ExternalBrowser, AuthenticationTab }

        public enum IOSBrowserSettings { AuthenticationSession, ExternalOAuth }

        [Serializable]
        public class AdditionalAuthorizationParameter
        {
            public string key;
            public string value;

            public AdditionalAuthorizationParameter(string key, string value)
            {
                this.key = key;
                this.value = value;
            }
        }

        /// <summary>
        /// Added to every authorization request.
        /// </summary>
        public List<AdditionalAuthorizationParameter> additionalAuthorizationParameters = new List<AdditionalAuthorizationParameter>();

        /// <summary>
        /// Opened on sign-out to end the browser's session; empty when there is none.
        /// </summary>
        public string sessionDestructionEndpoint;

        public AndroidBrowserSettings androidBrowserSettings;
        public IOSBrowserSettings iOSBrowserSettings;
    }
}
