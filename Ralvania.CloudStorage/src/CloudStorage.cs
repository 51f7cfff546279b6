/*
 * Moves text blobs to and from cloud storage through SAS addresses. CloudStorageSasService asks an
 * ISasProviderService for a blob's address, then hands that address to BlobStorageService, which
 * runs a plain GET or PUT on it and sends no credentials of its own. SasProviderService builds the
 * provider request from its base uri and the escaped blob name, and adds any headers a subclass
 * supplies through GetHeaders. Each transfer makes two requests in order, the address first, and
 * passes one cancellation token to both. Authorization tokens are handed out separately through
 * IAuthorizationTokenProvider.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.CloudStorage.SasProvider;
using UnityEngine.Networking;
using VALROVIA.Backend.OAuth;

namespace Ralvania.CloudStorage
{
    public interface IAuthorizationTokenProvider
    {
        AuthorizationToken AuthorizationToken { get; }
    }

    /// <summary>
    /// Hands on the OAuth manager's current token, read afresh on every call.
    /// </summary>
    public class OAuthAuthorizationTokenProvider : IAuthorizationTokenProvider
    {
        private readonly IOAuthManager oAuthManager;

        public OAuthAuthorizationTokenProvider(IOAuthManager oAuthManager)
        {
            this.oAuthManager = oAuthManager;
        }

        /// <summary>
        /// The token is read from the manager on each get, so a token the manager replaces later is
        /// seen without rebuilding this provider.
        /// </summary>
        public AuthorizationToken AuthorizationToken => oAuthManager.CurrentToken;
    }

    /// <summary>
    /// Reads and writes a blob at a SAS address; the address itself grants the access.
    /// </summary>
    public class BlobStorageService
    {
        /// <summary>
        /// Request timeout in seconds, the unit UnityWebRequest.timeout takes; 0 leaves requests
        /// without a timeout.
        /// </summary>
        private readonly int timeout;

        public BlobStorageService(int timeout)
        {
            this.timeout = timeout;
        }

        public async UniTask<string> Download(string sasUri, CancellationToken cancellationToken = default)
        {
            using var request = UnityWebRequest.Get(sasUri);
            request.timeout = timeout;
            await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
            return request.downloadHandler.text;
        }

        public async UniTask Upload(string sasUri, string content, CancellationToken cancellationToken = default)
        {
            using var request = UnityWebRequest.Put(sasUri, content);
            request.timeout = timeout;
            // Azure Blob Storage's Put Blob needs this header to know what kind of blob to create;
            // BlockBlob stores the content as a whole and replaces any blob already at that
            // address.
            request.SetRequestHeader("x-ms-blob-type", "BlockBlob");
            await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
        }
    }

    /// <summary>
    /// Cloud storage reached through SAS addresses: each blob transfer first asks the SAS provider.
    /// </summary>
    public class CloudStorageSasService
    {
        private readonly ISasProviderService sasProvider;
        private readonly BlobStorageService blobStorage;

        public CloudStorageSasService(ISasProviderService sasProvider, BlobStorageService blobStorage)
        {
            this.sasProvider = sasProvider;
            this.blobStorage = blobStorage;
        }

        public async UniTask<string> Read(string blobName, CancellationToken cancellationToken = default)
        {
            // The address is fetched afresh on every call and nothing is cached between reads; the
            // download then uses it with the same cancellation token.
            return await blobStorage.Download(await sasProvider.GetSasUri(blobName, cancellationToken), cancellationToken);
        }

        public async UniTask Write(string blobName, string content, CancellationToken cancellationToken = default)
        {
            // Same order as Read: the address first, then the PUT of content to it.
            await blobStorage.Upload(await sasProvider.GetSasUri(blobName, cancellationToken), content, cancellationToken);
        }
    }
}

namespace Ralvania.CloudStorage.SasProvider
{
    using System.Collections.Generic;
    using System.Linq;

    public interface ISasProviderService
    {
        UniTask<string> GetSasUri(string blobName, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Asks the SAS provider at uri for the address of a blob: GET uri/blobName, with the headers of
    /// GetHeaders, answers the address as text.
    /// </summary>
    public class SasProviderService
    {
        protected string uri;
        protected int timeout;

        public SasProviderService(string uri, int timeout)
        {
            this.uri = uri;
            this.timeout = timeout;
        }

        /// <summary>
        /// Subclasses override this to add headers to each address request; the base adds none.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, string>> GetHeaders()
        {
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        public async UniTask<string> GetSasUri(string blobName, CancellationToken cancellationToken = default)
        {
            // Example: uri "host/sas/" and blobName "a b/c.json" give "host/sas/a%20b%2Fc.json";
            // the trim keeps a single slash, and the escaping stops a slash in the name from
            // starting a new path segment.
            using var request = UnityWebRequest.Get(uri.TrimEnd('/') + "/" + System.Uri.EscapeDataString(blobName));
            request.timeout = timeout;
            foreach (var header in GetHeaders())
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
            // The body is the address as text; Trim drops surrounding whitespace, such as a
            // trailing newline, before the text is used as a URL.
            return request.downloadHandler.text.Trim();
        }
    }
}

namespace Ralvania.Synchronization
{
    public interface ICloudStorageServiceWithRefreshableToken
    {
        UniTask RefreshToken(CancellationToken cancellationToken = default);
    }
}
