/*
 * Serializable settings that hold the backend host and the OAuth settings, plus a copy method that
 * round-trips through Unity's JSON serializer.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using VALROVIA.Backend.OAuth;

namespace TalreLin.AccountServices.Backend
{
    [Serializable]
    public class BackendSettings
    {
        /// <summary>
        /// The attribute lets data saved under the old field name endPointAPI load into host.
        /// </summary>
        [FormerlySerializedAs("endPointAPI")] [SerializeField]
        public string host = "account.example";

        [SerializeField]
        public OAuthSettings oauthSettings;


        public static BackendSettings Clone(BackendSettings settings)
        {
            var json = JsonUtility.ToJson(settings);

            var clone = new BackendSettings();

            // The copy holds only what JsonUtility serializes from the source.
            JsonUtility.FromJsonOverwrite(json, clone);

            return clone;
        }
    }
}
