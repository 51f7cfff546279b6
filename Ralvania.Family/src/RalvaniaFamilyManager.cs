using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Ralvania.Family.UserDialogSystem;
using UnityEngine;

namespace Ralvania.Family
{
    /// <summary>
    /// The family app's scene manager: its user dialogs and its texts.
    /// </summary>
    public class RalvaniaFamilyManager : MonoBehaviour
    {
        private static readonly Dictionary<string, string> texts = LoadTexts();

        public static RalvaniaFamilyManager Instance { get; private set; }

        [SerializeField]
        private UserDialogManager userDialogManager;

        public IUserDialogManager UserDialogManager => userDialogManager;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The text of a key of Resources/Strings.json; an unknown key is given back as it is.
        /// </summary>
        public string LocalizeText(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : key;
        }

        private static Dictionary<string, string> LoadTexts()
        {
            using var reader = new StreamReader(typeof(RalvaniaFamilyManager).Assembly.GetManifestResourceStream("Ralvania.Family.Strings.json"));
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
        }
    }
}
