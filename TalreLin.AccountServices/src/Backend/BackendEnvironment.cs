/*
 * Asset that builds a backend URL from its scheme, subdomain, domain, top-level domain, port and
 * path when the test box is ticked in the inspector.
 */
using System;
using UnityEngine;

namespace TalreLin.AccountServices.Backend
{
    public class BackendEnvironment : ScriptableObject
    {
        [HideInInspector]
        public string scheme = "https";
        public string domain = "talrelin";
        public string subdomain;
        public string topLevelDomain;
        public string port;
        public string url;
        public string path;
        public bool test;

        void OnValidate()
        {
            if (test)
            {
                // Clearing the flag makes the checkbox work as a one-shot button, so each tick
                // rebuilds url once.
                test = false;
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = scheme;
                uriBuilder.Host = subdomain + "." + domain + "." + topLevelDomain;
                // An empty port gives -1, which UriBuilder treats as the scheme's default port.
                // Text that is not a number makes int.Parse throw.
                uriBuilder.Port = string.IsNullOrEmpty(port) ? -1 : int.Parse(port);
                uriBuilder.Path = path;
                url = uriBuilder.Uri.ToString();
            }
        }
    }
}
