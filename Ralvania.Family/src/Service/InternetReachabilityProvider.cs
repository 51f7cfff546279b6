/*
 * Exposes whether the internet is reachable by calling the supplied delegate afresh on every read.
 */
using System;

namespace Ralvania.Family.Service
{
    public class InternetReachabilityProvider : IInternetReachabilityProvider
    {
        private readonly Func<bool> callback;

        public InternetReachabilityProvider(Func<bool> callback)
        {
            this.callback = callback;
        }

        public bool IsInternetReachable => callback.Invoke();
    }
}
