/*
 * Keeps a locale entry in the OAuth settings' additional authorization parameters in step with the
 * UI locale each time a locale is set. The entry is added on the first call and updated after
 * that.
 */
using System.Linq;
using VALROVIA.Backend.OAuth;
using VALROVIA.Glocalization;

namespace TalreLin.AccountServices.Backend
{
    public class OAuthLocaleParameterBinder : ILocaleHandler
    {
        const string localeParameterName = "locale";

        private readonly OAuthSettings oAuthSettings;

        public OAuthLocaleParameterBinder(OAuthSettings oAuthSettings)
        {
            this.oAuthSettings = oAuthSettings;
        }

        public void OnLocaleSet(Glocale locale, Glocale localeUI)
        {
            // Looking the entry up by key makes later locale changes update the same parameter
            // instead of appending another one.
            var authorizationParameter = oAuthSettings.additionalAuthorizationParameters.FirstOrDefault(
                (authorizationParameter) => authorizationParameter.key == localeParameterName);

            if (authorizationParameter == null)
            {
                authorizationParameter = new OAuthSettings.AdditionalAuthorizationParameter(localeParameterName,
                    GetOAuthParameterValue(locale, localeUI));
                oAuthSettings.additionalAuthorizationParameters.Add(authorizationParameter);
            }
            else
            {
                authorizationParameter.value = GetOAuthParameterValue(locale, localeUI);
            }
        }

        private string GetOAuthParameterValue(Glocale locale, Glocale localeUI)
        {
            // Only the UI locale is read, and the content locale argument is not used. A UI
            // culture of fr-FR, for example, yields "fr".
            return localeUI.CultureInfo.TwoLetterISOLanguageName;
        }
    }

}
