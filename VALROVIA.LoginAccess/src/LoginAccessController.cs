/*
 * Manages one user session on top of an OAuth manager and a user service. Login and RefreshSession
 * get a token from the OAuth manager and make sure the user service has an authenticator. They
 * then fetch the user info, set CurrentUser, and save the user and token as JSON under one storage
 * key. LoadSession restores that saved pair without any network call. Logout deletes it, clears
 * the user and, depending on platform and settings, clears browser data or opens a session
 * destruction endpoint.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Browser.BrowserUtils;
using UnityEngine;
using VALROVIA.Backend.Authenticator;
using VALROVIA.Backend.OAuth;
using VALROVIA.Backend.OAuth.Async;
using VALROVIA.Backend.UserBackend;
using VALROVIA.Persistence;
using AuthorizationToken = VALROVIA.Backend.OAuth.AuthorizationToken;

namespace VALROVIA.LoginAccess
{
    public class LoginAccessController : ILoginAccessController
    {
        public event LoginAccessUserCallback OnCurrentUserChanged;
        
        public IUserInfo CurrentUser
        {
            get => currentUser;
            // Every assignment raises OnCurrentUserChanged, including null or the same user, so
            // handlers run on login, refresh, load and logout alike.
            private set
            {
                currentUser = value;
                OnCurrentUserChanged?.Invoke(currentUser);
            }
        }
        
        /// <summary>
        /// LoggedIn looks only at the user and SessionExpired only at the token, so a restored user
        /// with an expired token counts as logged in but expired.
        /// </summary>
        public bool LoggedIn => CurrentUser != null;
        public bool LoggingIn { get; private set; } = false;
        
        public bool SessionExpired => AuthorizationToken == null || AuthorizationToken.Expired;
        public const string serializationKey = "LoginAccess.Save";
        public const string logInWhenLoggingInExceptionMessage = "An Authentication Attempt is already running !";
        public const string logOutWhenNoLoggedInMessage = "No user to sign out";

        private AuthorizationToken AuthorizationToken => oAuthManager.CurrentToken;

        private readonly IOAuthManager oAuthManager;
        private readonly IUserService<IUserInfo> userService;
        private readonly IFullDataStorage dataStorage;
        private readonly JsonSerializor serializer = new JsonSerializor();
        private readonly Settings settings;

        private IUserInfo currentUser;
        private OAuthenticator oAuthenticator;
        /// <summary>
        /// Set only when SetAuthenticator installed its own OAuthenticator, so Logout clears the
        /// user service's authenticator only if this controller put it there.
        /// </summary>
        private bool userServiceNeedsAuthenticatorDisposal = false;

        public LoginAccessController(IOAuthManager oAuthManager, IUserService<IUserInfo> userService, IFullDataStorage dataStorage, Settings settings = null)
        {
            this.oAuthManager = oAuthManager;
            this.dataStorage = dataStorage;
            this.userService = userService;
            // Without settings, sessionDestructionOnEditor defaults to false, so Logout in the
            // editor opens no endpoint.
            this.settings = settings ?? new Settings();
        }

        /// <summary>
        /// The token is restored before CurrentUser so that handlers of the change event already
        /// see the loaded token and a wired authenticator.
        /// </summary>
        private void SetState(State state)
        {
            oAuthManager.CurrentToken = state.token;
            SetAuthenticator();
            CurrentUser = state.userInfo;
        }

        private State GetState()
        {
            return new State
            {
                userInfo = CurrentUser,
                token = oAuthManager.CurrentToken
            };
        }
        
        public void LoadSession()
        {
            if (TryLoadState(out var state))
            {
                SetState(state);
            }
        }

        private bool TryLoadState(out State save)
        {
            save = new State();
            if (!dataStorage.HasKey(serializationKey))
            {
                return false;
            }
            var serialized = dataStorage.GetString(serializationKey);
            save = serializer.Deserialize<State>(serialized);
            return true;
        }

        private void PersistState()
        {
            // Stores the current user and the OAuth manager's current token together, so a later
            // LoadSession restores both.
            dataStorage.SetString(serializationKey, serializer.Serialize(GetState()));
        }
        
        public async UniTask<IUserInfo> RefreshSession(CancellationToken cancellationToken = default)
        {
            try
            {
                await oAuthManager.RefreshTokenAsync(cancellationToken);
                SetAuthenticator();
                var userInfo = await userService.GetUserInfo(cancellationToken);
                SetUser(userInfo);
                return userInfo;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown as is so callers can tell it apart; any other failure
                // is wrapped in LoginAccessException with the original as inner exception.
                throw;
            }
            catch (Exception e)
            {
                throw new LoginAccessException("Something went wrong when refreshing", e);
            }
        }
        
        public async UniTask<IUserInfo> Login(CancellationToken cancellationToken = default)
        {
            // The registration is made before the re-entry check and disposed when the method
            // exits, so a cancelled Login frees LoggingIn at once for a new attempt.
            using var loginCancellation = cancellationToken.Register(() => LoggingIn = false);
            if (LoggingIn)
            {
                // A second Login while one is running fails before the try block, so its finally
                // never runs and the running attempt keeps the flag.
                throw new LoginAccessException(logInWhenLoggingInExceptionMessage);
            }
            try
            {
                LoggingIn = true;
                await oAuthManager.AuthenticateAsync(cancellationToken);
                SetAuthenticator();
                var userInfo = await userService.GetUserInfo(cancellationToken);
                SetUser(userInfo);
                return userInfo;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new LoginAccessException("Something went wrong when logging in", e);
            }
            finally
            {
                // Once cancelled, the flag was cleared at cancellation and may belong to a newer Login.
                if (!cancellationToken.IsCancellationRequested)
                    LoggingIn = false;
            }
        }

        public async UniTask<IUserInfo> Logout(CancellationToken cancellationToken = default, bool forceLogout = false)
        {
            if (!LoggedIn)
            {
                // Awaiting a faulted task throws here, so Logout with no user fails with
                // LoginAccessException before anything is cleared.
                await UniTask.FromException<IUserInfo>(new LoginAccessException(logOutWhenNoLoggedInMessage));
            }
            var previousUser = currentUser;
            oAuthenticator = null;
            // An authenticator the user service already had before this controller set one is left
            // in place.
            if (userServiceNeedsAuthenticatorDisposal)
            {
                userServiceNeedsAuthenticatorDisposal = false;
                userService.Authenticator = null;
            }
            dataStorage.DeleteKey(serializationKey);
            CurrentUser = null;
            var currentPlatformIsEditor = Application.isEditor;
            var platformIsAndroid = Application.platform == RuntimePlatform.Android;
            var platformIsIOS = Application.platform == RuntimePlatform.IPhonePlayer;
            var platformIsOSX = Application.platform == RuntimePlatform.OSXPlayer;
            var platformIsWindows = Application.platform == RuntimePlatform.WindowsPlayer;
            var platformIsLinux = Application.platform == RuntimePlatform.LinuxPlayer;
            var oAuthSettings = oAuthManager.Settings;
            var endpointExists = !string.IsNullOrEmpty(oAuthSettings.sessionDestructionEndpoint);
            // Outside the editor, an Android authentication tab or an iOS external OAuth browser
            // gets its browsing data cleared, while desktop players open the destruction endpoint
            // if one is set. For example, a Windows player with a non-empty endpoint opens it, but
            // an Android build with another browser setting does neither.
            if (!currentPlatformIsEditor)
            {
                if ((platformIsAndroid && oAuthSettings.androidBrowserSettings == OAuthSettings.AndroidBrowserSettings.AuthenticationTab)
                    || (platformIsIOS && oAuthSettings.iOSBrowserSettings == OAuthSettings.IOSBrowserSettings.ExternalOAuth))
                {
                    BrowserUtils.PlatformBrowser.ClearBrowsingData();   
                }
                else if(endpointExists && (platformIsOSX || platformIsLinux || platformIsWindows))
                {
                    BrowserUtils.PlatformBrowser.OpenURL(oAuthManager.Settings.sessionDestructionEndpoint);
                }
            }
            // In the editor the endpoint opens only when both the setting is on and the endpoint
            // is non-empty.
            if (currentPlatformIsEditor && settings.sessionDestructionOnEditor && endpointExists)
            {
                BrowserUtils.PlatformBrowser.OpenURL(oAuthManager.Settings.sessionDestructionEndpoint);
            }
            // Returns the user that was signed in, so callers still know who logged out after
            // CurrentUser became null.
            return previousUser;
        }

        private void SetAuthenticator()
        {
            if (userService.Authenticator == null)
            {
                userServiceNeedsAuthenticatorDisposal = true;
                oAuthenticator = new OAuthenticator(oAuthManager);
                userService.Authenticator = oAuthenticator;
            }
        }
        
        private void SetUser(IUserInfo userInfo)
        {
            CurrentUser = userInfo;
            PersistState();
        }

        [Serializable]
        public class Settings
        {
            public bool sessionDestructionOnEditor;
        }

        [Serializable]
        public class State
        {
            public AuthorizationToken token;
            /// <summary>
            /// Unity's SerializeReference lets a Unity serializer keep the concrete type behind
            /// this interface-typed field.
            /// </summary>
            [SerializeReference]
            public IUserInfo userInfo;
        }
    }
}
