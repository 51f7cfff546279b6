using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace TalreLin.AccountServices.Localization
{
    /// <summary>
    /// The texts of Resources/Strings.json; an unknown key is given back as it is.
    /// </summary>
    public static class LegacyLocalizationManager
    {
        private static readonly Dictionary<string, string> texts = LoadResource("Strings");

        public static string Get(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>
        /// Reads a key-to-text file of the Resources folder, shipped inside this assembly.
        /// </summary>
        internal static Dictionary<string, string> LoadResource(string name)
        {
            using var reader = new StreamReader(typeof(LegacyLocalizationManager).Assembly.GetManifestResourceStream($"TalreLin.AccountServices.{name}.json"));
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
        }
    }
}
