/*
 * Keeps a user_type entry in the OAuth settings' additional authorization parameters matched to
 * the current user type. The entry is added on the first notification and updated on later ones.
 */
using TalreLin.AccountServices.Login;
using TalreLin.AccountServices.Login.Controllers;
using System;
using System.Linq;
using UnityEngine;
using VALROVIA.Backend.OAuth;

namespace TalreLin.AccountServices.Backend
{
    public class OAuthUserTypeParameterBinder : IUserTypeObserver
    {
        const string userTypeParameter = "user_type";

        private readonly OAuthSettings oAuthSettings;

        public OAuthUserTypeParameterBinder(OAuthSettings oAuthSettings)
        {
            this.oAuthSettings = oAuthSettings;
        }

        /// <summary>
        /// A logged-out user maps to "profile", and both profile users and authentified users map
        /// to "user". Any other enum value falls through to the throw.
        /// </summary>
        private static string GetOAuthParameterValue(UserType userType)
        {
            switch (userType)
            {
                case UserType.LoggedOut:
                    return "profile";
                case UserType.ProfileUser:
                case UserType.AuthentifiedUser:
                    return "user";
            }

            throw new ArgumentException("unknown value");
        }

        public void OnUserType(UserType userType)
        {
            // Finding the entry by key makes repeated notifications update the same parameter
            // rather than append new ones.
            var authorizationParameter = oAuthSettings.additionalAuthorizationParameters.FirstOrDefault(
                (authorizationParameter) => authorizationParameter.key == userTypeParameter);

            if (authorizationParameter == null)
            {
                // The value is computed before the entry is added, so an unknown user type throws
                // and leaves the list unchanged.
                authorizationParameter = new OAuthSettings.AdditionalAuthorizationParameter(userTypeParameter,
                    GetOAuthParameterValue(userType));
                oAuthSettings.additionalAuthorizationParameters.Add(authorizationParameter);
            }
            else
            {
                authorizationParameter.value = GetOAuthParameterValue(userType);
            }
        }
    }
}
