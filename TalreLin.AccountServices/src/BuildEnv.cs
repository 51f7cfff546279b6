/*
 * Reads the build settings once from the embedded BuildEnv.json into one shared instance; GetPref
 * gives the value of a key, or null for a key that is absent.
 */
using System.Collections.Generic;
using TalreLin.AccountServices.Localization;

namespace TalreLin.AccountServices
{
    /// <summary>
    /// The build's settings, from Resources/BuildEnv.json.
    /// </summary>
    public class BuildEnv
    {
        public static readonly BuildEnv instance = new BuildEnv();

        private readonly Dictionary<string, string> prefs = LegacyLocalizationManager.LoadResource("BuildEnv");

        public string GetPref(string key)
        {
            return prefs.TryGetValue(key, out var value) ? value : null;
        }
    }
}
