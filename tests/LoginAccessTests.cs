/*
 * Exercises the login controller against an OAuth stub and a user service stub, both configured
 * from JSON, with a DataPersistence under "login/" holding the saved session. Every controller
 * comes from Controller and shares the stubs and storage of the test instance, so a second
 * controller can read what the first one saved. Host.Reset runs at the start of each constructor,
 * giving a desktop player with no opened URLs, which the logout tests then inspect.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TalreLin.AccountServices.Backend;
using UnityEngine;
using VALROVIA.Backend.OAuth;
using VALROVIA.Backend.UserBackend.Testing;
using VALROVIA.LoginAccess;
using VALROVIA.Persistence;
using Xunit;

namespace Tests
{
    public class LoginAccessTests
    {
        const string Endpoint = "https://account.example/logout";
        readonly OAuthManagerStub oAuth;
        /// <summary>
        /// Configured so the fetched user has Id "u1", which the tests assert.
        /// </summary>
        readonly UserServiceStub users = Host.Configure(new UserServiceStub(), "{'user':{'id':'u1'}}");
        readonly DataPersistence storage = new DataPersistence("login/");

        public LoginAccessTests()
        {
            Host.Reset();
            // A token valid for one more hour, so Login succeeds unless a test supplies another
            // stub.
            oAuth = Stub(DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds());
        }

        /// <summary>
        /// Doubled braces in the interpolated string are literal JSON braces.
        /// error.ToString().ToLower() yields the JSON literals true or false. expiresAt is in Unix
        /// seconds, so 0 is long past.
        /// </summary>
        static OAuthManagerStub Stub(long expiresAt, bool error = false) => Host.Configure(new OAuthManagerStub(),
            $"{{'token':{{'accessToken':'abc','expiresAt':{expiresAt}}},'error':{error.ToString().ToLower()},'settings':{{'sessionDestructionEndpoint':'{Endpoint}'}}}}");

        LoginAccessController Controller(OAuthManagerStub manager = null, bool onEditor = false) =>
            new LoginAccessController(manager ?? oAuth, users, storage, new LoginAccessController.Settings { sessionDestructionOnEditor = onEditor });

        [Fact]
        public async Task LoginFetchesTheUserAndSavesTheSession()
        {
            var controller = Controller();
            var user = await controller.Login();
            Assert.Equal("u1", user.Id);
            Assert.True(controller.LoggedInAndSessionValid());
            Assert.True(storage.HasKey(LoginAccessController.serializationKey));
        }

        [Fact]
        public async Task ASecondLoginIsRefusedAndCancellingClearsLoggingIn()
        {
            // The test needs the first login still running when it checks LoggingIn, so it uses a
            // stub with an expired token and the error flag set.
            var controller = Controller(Stub(0, error: true));
            var cancellation = new CancellationTokenSource();
            var first = controller.Login(cancellation.Token).AsTask();
            Assert.True(controller.LoggingIn);
            var refused = await Assert.ThrowsAsync<LoginAccessException>(() => controller.Login().AsTask());
            Assert.Equal(LoginAccessController.logInWhenLoggingInExceptionMessage, refused.Message);
            // Cancelling is expected to clear LoggingIn at once, before the first task is awaited.
            cancellation.Cancel();
            Assert.False(controller.LoggingIn);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => first);
        }

        [Fact]
        public async Task AFailedUserFetchBecomesALoginAccessException()
        {
            // An expiry of 0 gives an expired token, and the test expects the authenticator's
            // exception to surface as the inner exception of a LoginAccessException.
            var controller = Controller(Stub(expiresAt: 0));
            var failure = await Assert.ThrowsAsync<LoginAccessException>(() => controller.Login().AsTask());
            Assert.IsType<VALROVIA.Backend.Authenticator.CannotAuthenticateException>(failure.InnerException);
            Assert.False(controller.LoggedIn);
        }

        [Fact]
        public async Task RefreshAndCheckOrRefreshSession()
        {
            var controller = Controller();
            // Before any login there is no session to check, so CheckOrRefreshSession is expected
            // to throw.
            await Assert.ThrowsAsync<LoginAccessException>(() => controller.CheckOrRefreshSession().AsTask());
            Assert.Equal("u1", (await controller.RefreshSession()).Id);
            // While the session is valid, the check returns the same CurrentUser instance that
            // RefreshSession set.
            Assert.Same(controller.CurrentUser, await controller.CheckOrRefreshSession());

            oAuth.CurrentToken = new AuthorizationToken("old", 0);
            // An expired session is refreshed: the stub answers its expired token, so the user fetch fails.
            await Assert.ThrowsAsync<LoginAccessException>(() => controller.CheckOrRefreshSession().AsTask());
        }

        [Fact]
        public async Task LoadSessionRestoresTheSavedUserAndToken()
        {
            await Controller().Login();
            // An empty JSON leaves this stub in its default state, so the new controller starts
            // out expired. Only LoadSession, reading the shared storage, brings back the user and
            // the token.
            var restored = Controller(Host.Configure(new OAuthManagerStub(), "{}"));
            Assert.True(restored.SessionExpired);
            restored.LoadSession();
            Assert.IsType<UserInfoStub>(restored.CurrentUser);
            Assert.Equal("u1", restored.CurrentUser.Id);
            Assert.False(restored.SessionExpired);
        }

        [Fact]
        public async Task LogoutClearsTheSessionAndOpensTheEndpointOnDesktop()
        {
            var controller = Controller();
            // Logging out with no session is refused.
            await Assert.ThrowsAsync<LoginAccessException>(() => controller.Logout().AsTask());
            await controller.Login();
            Assert.NotNull(users.Authenticator);
            Assert.Equal("u1", (await controller.Logout()).Id);
            Assert.False(controller.LoggedIn);
            Assert.Null(users.Authenticator);
            Assert.False(storage.HasKey(LoginAccessController.serializationKey));
            // On the desktop player set by Host.Reset, the session destruction endpoint is opened
            // exactly once.
            Assert.Equal(new[] { Endpoint }, Application.OpenedURLs);
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public async Task InTheEditorTheEndpointOpensOnlyWhenTheSettingOptsIn(bool onEditor, int opened)
        {
            // Overrides Reset's non-editor setting; from here only sessionDestructionOnEditor
            // decides whether the endpoint is opened.
            Application.isEditor = true;
            var controller = Controller(onEditor: onEditor);
            await controller.Login();
            await controller.Logout();
            Assert.Equal(opened, Application.OpenedURLs.Count);
        }

        [Fact]
        public async Task AnAuthenticatorSetFromOutsideStaysAfterLogout()
        {
            // An authenticator installed before login is expected to survive logout, unlike the
            // one that login itself installs in the previous test.
            var outside = new OAuthenticator(oAuth);
            users.Authenticator = outside;
            var controller = Controller();
            await controller.Login();
            await controller.Logout();
            Assert.Same(outside, users.Authenticator);
        }
    }
}
