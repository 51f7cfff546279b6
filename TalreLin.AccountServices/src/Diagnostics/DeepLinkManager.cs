/*
 * Sends each deep link URL to a list of listeners. On initialization it subscribes to Unity's deep
 * link event, and if the app was opened from a link it replays that launch URL at once. Listeners
 * can be added or removed later, and SimulateDeepLink feeds a URL in by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.Diagnostics
{
    public class DeepLinkManager : IInitializable
    {
        private readonly List<IDeepLinkListener> listeners = new List<IDeepLinkListener>();

        public DeepLinkManager(IEnumerable<IDeepLinkListener> listeners)
        {
            this.listeners.AddRange(listeners);
        }

        public void Initialize()
        {
            Debug.Log($"===> Deep link initialize: url {Application.absoluteURL} with {listeners.Count} listeners");

            Application.deepLinkActivated += OnDeepLinkHandler;

            // absoluteURL holds the URL the app was opened with. It is empty after a normal
            // launch, and then nothing is dispatched.
            if (!string.IsNullOrEmpty(Application.absoluteURL))
            {
                OnDeepLinkHandler(Application.absoluteURL);
            }
        }

        public void SimulateDeepLink(string url)
        {
            OnDeepLinkHandler(url);
        }

        private void OnDeepLinkHandler(String url)
        {
            Debug.Log($"===> Deep link activated: url {url}");

            // Listeners are called in the order they were registered. Adding or removing a
            // listener from inside a callback changes the list during this foreach, which makes
            // List enumeration throw.
            foreach (var listener in listeners)
            {
                Debug.Log($"===> Deep link activated: url {url} for listener {listener.GetType().Name}");
                listener.OnDeepLinkActivated(url);
            }
        }

        public void AddListener(IDeepLinkListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(IDeepLinkListener listener)
        {
            listeners.Remove(listener);
        }
    }
}
