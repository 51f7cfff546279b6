using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using VALROVIA.Backend.Authenticator;

namespace VALROVIA.Backend.UserBackend.Testing
{
    public interface INetworkStub
    {
    }

    /// <summary>
    /// The network that the service stubs share.
    /// </summary>
    public class NetworkStub : INetworkStub
    {
    }

    public interface INetworkServiceStub
    {
        INetworkStub Network { get; set; }
    }

    [Serializable]
    public class UserInfoStub : IUserInfo
    {
        [SerializeField]
        private string id;

        public string Id => id;
    }

    /// <summary>
    /// Stands for the account server's user service: answers the user held in its serialized
    /// field, and only to a caller whose authenticator can authenticate.
    /// </summary>
    [Serializable]
    public class UserServiceStub : IUserService<IUserInfo>, INetworkServiceStub
    {
        [SerializeField]
        private UserInfoStub user;

        public IAuthenticator Authenticator { get; set; }
        public INetworkStub Network { get; set; }

        public async UniTask<IUserInfo> GetUserInfo(CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            this.CheckAuthenticationPossible();
            Authenticator.AuthenticateRequestHeaders(new Dictionary<string, string>());
            return user;
        }
    }
}
