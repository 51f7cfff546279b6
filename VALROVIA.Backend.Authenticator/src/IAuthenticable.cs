/*
 * Gives any holder of an authenticator a readiness guard that throws CannotAuthenticateException
 * when CanAuthenticate is false.
 */
namespace VALROVIA.Backend.Authenticator
{
    public interface IAuthenticable
    {
        IAuthenticator Authenticator { get; set; }
    }

    public static class AuthenticableExtension
    {
        public static void CheckAuthenticationPossible(this IAuthenticable authenticable) {
            // A null Authenticator fails here with NullReferenceException instead.
            if (!authenticable.Authenticator.CanAuthenticate) {
                throw new CannotAuthenticateException("The authenticator cannot authenticate yet");
            }
        }
    }
}
