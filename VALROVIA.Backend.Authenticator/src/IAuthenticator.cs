/*
 * Contract for writing authentication into a caller's header dictionary, with CanAuthenticate
 * reporting readiness.
 */
using System.Collections.Generic;

namespace VALROVIA.Backend.Authenticator
{
    public interface IAuthenticator
    {
        bool CanAuthenticate { get; }

        void AuthenticateRequestHeaders(Dictionary<string, string> headers);
    }
}
