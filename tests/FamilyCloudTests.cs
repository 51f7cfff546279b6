/*
 * Tests CloudStorageService against a LocalServer that plays both the storage API and the blob
 * host. Each read or write first fetches a SAS address from /v2/storage/<name> with the session's
 * bearer token, then sends GET or PUT to that address. Login goes through a LoginAccessController
 * built over OAuth and user stubs, and the bearer token comes from the OAuth stub's current token.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Ralvania.CloudStorage;
using Ralvania.Family.Synchronization;
using TalreLin.AccountServices.Backend;
using UnityEngine.Networking;
using VALROVIA.Backend.OAuth;
using VALROVIA.Backend.UserBackend.Testing;
using VALROVIA.LoginAccess;
using VALROVIA.Persistence;
using Xunit;

namespace Tests
{
    public class FamilyCloudTests
    {
        [Fact]
        public async Task BlobsMoveThroughSasAddressesWithTheSessionsBearerToken()
        {
            Host.Reset();
            // The server starts as null so the handler can refer to server.Url; the handler runs
            // only after the constructor has assigned it.
            LocalServer server = null;
            server = new LocalServer(request => (request.HttpMethod, request.Url.AbsolutePath) switch
            {
                (_, "/v2/storage/save.json") => (200, server.Url + "blobs/save.json?sig=1\n"),
                (_, "/v2/storage/locked.json") => (403, "no"),
                ("PUT", "/blobs/save.json") => (201, ""),
                ("GET", "/blobs/save.json") => (200, "level 2"),
                _ => (404, ""),
            });
            using (server)
            {
                var oAuth = Host.Configure(new OAuthManagerStub(), "{}");
                oAuth.CurrentToken = new AuthorizationToken("A", DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds());
                var login = new LoginAccessController(oAuth, Host.Configure(new UserServiceStub(), "{'user':{'id':'u1'}}"), new DataPersistence());
                await login.Login();
                var storage = new CloudStorageService(login, new OAuthAuthorizationTokenProvider(oAuth), server.Url.Replace("http://", "") + "v2/storage");

                // One read makes two requests: the SAS lookup carrying "bearer A", then a GET on
                // the blob path it returned.
                Assert.Equal("level 2", await storage.Read("save.json"));
                Assert.Equal(("GET", "/v2/storage/save.json", "bearer A"), (server.Requests[0].Method, server.Requests[0].Path, server.Requests[0].Authorization));
                Assert.Equal("/blobs/save.json", server.Requests[1].Path);

                oAuth.CurrentToken = new AuthorizationToken("B", DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds());
                // After the token changes, RefreshToken makes the next lookup send "bearer B". The
                // write is that lookup (request 2) followed by a PUT carrying the text (request
                // 3).
                await storage.RefreshToken();
                await storage.Write("save.json", "level 3");
                Assert.Equal("bearer B", server.Requests[2].Authorization);
                Assert.Equal(("PUT", "level 3"), (server.Requests[3].Method, Encoding.UTF8.GetString(server.Requests[3].Body)));

                // A 403 on the lookup surfaces as a UnityWebRequestException with ProtocolError
                // and response code 403.
                var failure = await Assert.ThrowsAsync<UnityWebRequestException>(() => storage.Read("locked.json").AsTask());
                Assert.Equal((UnityWebRequest.Result.ProtocolError, 403L), (failure.Result, failure.ResponseCode));
            }
        }
    }
}
