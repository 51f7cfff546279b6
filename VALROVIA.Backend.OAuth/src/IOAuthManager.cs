namespace VALROVIA.Backend.OAuth
{
    public delegate void AuthorizationTokenEvent(AuthorizationToken token);

    public delegate void AuthenticationEvent();

    /// <summary>
    /// Signs the user in through OAuth. Authenticate and RefreshToken answer through
    /// AuthorizationTokenReady, or AuthenticationCancelled when the user gives up.
    /// </summary>
    public interface IOAuthManager
    {
        event AuthorizationTokenEvent AuthorizationTokenReady;
        event AuthenticationEvent AuthenticationCancelled;
        OAuthSettings Settings { get; }
        AuthorizationToken CurrentToken { get; set; }
        IOAuthManager BaseManager { get; }
        void Authenticate();
        void CancelAuthentication();
        void RefreshToken();
        void RevokeToken();
    }
}
