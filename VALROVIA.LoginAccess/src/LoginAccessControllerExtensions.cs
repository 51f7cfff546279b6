using Cysharp.Threading.Tasks;
using VALROVIA.Backend.UserBackend;

namespace VALROVIA.LoginAccess
{
    public static class LoginAccessControllerExtensions
    {
        public static bool LoggedInAndSessionValid(this ILoginAccessController controller)
        {
            return controller.LoggedIn && !controller.SessionExpired;
        }
        
        /// <summary>
        /// Returns the current user without a network call while the token is valid, and otherwise
        /// refreshes. When nobody is signed in it fails with LoginAccessException.
        /// </summary>
        public static UniTask<IUserInfo> CheckOrRefreshSession(this ILoginAccessController controller,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (!controller.LoggedIn)
            {
                return UniTask.FromException<IUserInfo>(new LoginAccessException("No session to refresh"));
            }
            if (controller.LoggedInAndSessionValid())
            {
                return UniTask.FromResult(controller.CurrentUser);
            }
            return controller.RefreshSession(cancellationToken);
        }
    }
}
