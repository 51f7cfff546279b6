/*
 * A SAS provider variant that adds an Authorization bearer header to the headers the base service
 * builds, taking the access token from an injected provider.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvania.CloudStorage;
using Ralvania.CloudStorage.SasProvider;

namespace Ralvania.Family.Synchronization
{
    public class SasProviderService : Ralvania.CloudStorage.SasProvider.SasProviderService, ISasProviderService
    {
        private readonly IAuthorizationTokenProvider authorizationTokenProvider;

        public SasProviderService(IAuthorizationTokenProvider authorizationTokenProvider, string uri, int timeout = 20) : base(uri, timeout)
        {
            this.authorizationTokenProvider = authorizationTokenProvider;
            this.uri = uri;
            this.timeout = timeout;
        }

        protected override IEnumerable<KeyValuePair<string, string>> GetHeaders()
        {
            // The token is read on every call, so a refreshed token is used without rebuilding the
            // service; a null AuthorizationToken throws here. Base headers come first and the
            // Authorization entry is appended last.
            return base.GetHeaders()
                .Append(new KeyValuePair<string, string>("Authorization", "bearer " + authorizationTokenProvider.AuthorizationToken.AccessToken));
        }
    }
}
