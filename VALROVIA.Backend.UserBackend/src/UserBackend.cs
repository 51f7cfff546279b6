/*
 * Declares the user-service contract: an authenticable service fetches the signed-in user, whose
 * info exposes an Id. GroupInfo carries a group's id, name and code.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using VALROVIA.Backend.Authenticator;

namespace VALROVIA.Backend.UserBackend
{
    public interface IUserInfo
    {
        string Id { get; }
    }

    /// <summary>
    /// Fetches the signed-in user through its Authenticator.
    /// </summary>
    public interface IUserService<T> : IAuthenticable
    {
        UniTask<T> GetUserInfo(CancellationToken cancellationToken = default);
    }

    [Serializable]
    public struct GroupInfo
    {
        public string Id;
        public string Name;
        public string Code;
    }
}
