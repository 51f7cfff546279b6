/*
 * A cloud storage client that gets SAS access through this namespace's SasProviderService, which
 * attaches the bearer token. It renews that token by refreshing the login session.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.CloudStorage;
using Ralvania.CloudStorage.SasProvider;
using VALROVIA.LoginAccess;
using Ralvania.Synchronization;

namespace Ralvania.Family.Synchronization
{
    public class CloudStorageService : CloudStorageSasService, ICloudStorageServiceWithRefreshableToken
    {
        protected readonly ILoginAccessController loginAccessController;

        public CloudStorageService(ILoginAccessController loginAccessController,
            IAuthorizationTokenProvider provider, string url) : base(
            new SasProviderService(provider, url, 20),
            new BlobStorageService(20))
        {
            this.loginAccessController = loginAccessController;
        }

        public async UniTask RefreshToken(CancellationToken cancellationToken = default)
        {
            // This delegates entirely to the login controller; cancellation passes straight
            // through, and any failure propagates to the caller.
            await loginAccessController.RefreshSession(cancellationToken);
        }
    }
}
