/*
 * Gives the one injected authenticator to every injected authenticable when the container
 * initializes this binder, and sets each reference back to null when the binder is disposed. The
 * authenticables therefore hold the authenticator only between those two calls.
 */
using System;
using System.Collections.Generic;
using VALROVIA.Backend.Authenticator;
using Zenject;

namespace TalreLin.AccountServices.Backend
{
    public class AuthenticatorBinder : IInitializable, IDisposable
    {
        private readonly IAuthenticator authenticator;
        private readonly List<IAuthenticable> authenticables;

        public AuthenticatorBinder(IAuthenticator authenticator, IEnumerable<IAuthenticable> authenticables)
        {
            this.authenticator = authenticator;
            // The sequence is copied into a list so that Initialize and Dispose walk the same set
            // of objects, even if the enumerable is lazy.
            this.authenticables = new List<IAuthenticable>(authenticables);
        }

        public void Initialize()
        {
            foreach (var authenticable in authenticables)
            {
                authenticable.Authenticator = authenticator;
            }
        }

        public void Dispose()
        {
            foreach (var authenticable in authenticables)
            {
                authenticable.Authenticator = null;
            }
        }
    }
}
