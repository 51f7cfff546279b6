/*
 * Checks whether a configured endpoint can be reached by sending a HEAD request and reporting
 * whether any server answered.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine.Networking;

namespace TalreLin.AccountServices.Backend
{
    public class ConnectionChecker : IConnectionChecker
    {
        [Serializable]
        public class Settings
        {
            public string endpoint;
        }

        private readonly Settings settings;


        public ConnectionChecker(Settings settings)
        {
            this.settings = settings;
        }

        public string Endpoint => settings.endpoint;

        public async UniTask<bool> Ping(CancellationToken cancellationToken)
        {
            try
            {
                using var request = new UnityWebRequest(settings.endpoint, "HEAD");
                // ToUniTask throws UnityWebRequestException when the request does not succeed.
                // Cancellation is not caught here and reaches the caller.
                await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
                return true;
            } catch (UnityWebRequestException e)
            {
                // Any other failure, such as an HTTP error status, still means a server replied,
                // so only a connection error counts as offline. For example, a 404 returns true.
                return e.Result != UnityWebRequest.Result.ConnectionError;
            }
        }
    }
}
