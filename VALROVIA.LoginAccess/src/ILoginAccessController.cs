/*
 * Declares a sign-in controller contract: it exposes the current user and login state, raises an
 * event when the user changes, and offers async login, logout and session refresh, plus restoring
 * a saved session.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using VALROVIA.Backend.UserBackend;

namespace VALROVIA.LoginAccess
{
    public delegate void LoginAccessUserCallback(IUserInfo currentUser);
    
    public interface ILoginAccessController
    {
        event LoginAccessUserCallback OnCurrentUserChanged;
        public IUserInfo CurrentUser { get; }
        public bool LoggedIn { get; }
        public bool LoggingIn { get; }
        public bool SessionExpired { get; }
        UniTask<IUserInfo> RefreshSession(CancellationToken cancellationToken = default);
        UniTask<IUserInfo> Login(CancellationToken cancellationToken = default);
        UniTask<IUserInfo> Logout(CancellationToken cancellationToken = default, bool forceLogout = false);
        void LoadSession();
    }
}
