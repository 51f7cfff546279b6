/*
 * Tests the account backend wiring through a Scene helper that wraps a Zenject container, and
 * through a LocalServer whose HTTP status is picked per request path. Each fact starts a fresh
 * scene, resolves services from it and checks what they expose. The cases cover the authenticator
 * and network handed to the user service and cleared on dispose, connection pinging, OAuth
 * authorization parameters that track locale and user type, and cloning of backend settings along
 * with the environment URL.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalreLin.AccountServices.Backend;
using TalreLin.AccountServices.Login;
using TalreLin.AccountServices.Login.Controllers;
using UnityEngine;
using VALROVIA.Backend.Authenticator;
using VALROVIA.Backend.OAuth;
using VALROVIA.Backend.UserBackend.Testing;
using VALROVIA.Glocalization;
using VALROVIA.LoginAccess;
using Xunit;
using Zenject;

namespace Tests
{
    public class BackendTests
    {
        [Fact]
        public void BindersHandTheAuthenticatorAndTheNetworkToEveryServiceUntilDisposed()
        {
            var scene = new Scene(token: "").Start();
            var users = scene.Resolve<UserServiceStub>();
            Assert.IsType<OAuthenticator>(users.Authenticator);
            Assert.NotNull(users.Network);
            // With the stub's token cleared, CheckAuthenticationPossible must throw, so the user
            // service consults the authenticator at call time rather than at binding time.
            scene.Resolve<OAuthManagerStub>().CurrentToken = null;
            Assert.Throws<CannotAuthenticateException>(() => users.CheckAuthenticationPossible());

            // Disposing every IDisposable in the container is what must null the user service's
            // Authenticator and Network; the test does not depend on the order of disposal.
            foreach (var disposable in scene.Container.ResolveAll<IDisposable>()) disposable.Dispose();
            Assert.Null(users.Authenticator);
            Assert.Null(users.Network);
        }

        [Fact]
        public async Task ConnectionCheckerTellsReachableFromUnreachable()
        {
            // The server gives 503 on /down and 200 on any other path.
            using var server = new LocalServer(request => (request.Url.AbsolutePath == "/down" ? 503 : 200, ""));
            Assert.True(await new Scene(server.Url).Start().Resolve<IConnectionChecker>().Ping(CancellationToken.None));
            // A 503 still counts as reachable, so Ping is expected to be true for any HTTP answer,
            // not only for 2xx.
            Assert.True(await new ConnectionChecker(new ConnectionChecker.Settings { endpoint = server.Url + "down" }).Ping(CancellationToken.None));
            // Nothing is expected to answer on loopback port 9, so no response arrives and Ping
            // must be false.
            Assert.False(await new ConnectionChecker(new ConnectionChecker.Settings { endpoint = "http://127.0.0.1:9/" }).Ping(CancellationToken.None));
            Assert.Equal("HEAD", server.Requests[0].Method);
        }

        [Fact]
        public async Task AuthorizationParametersFollowTheUILocaleAndTheUserType()
        {
            var scene = new Scene().Start();
            var parameters = scene.Resolve<OAuthSettings>().additionalAuthorizationParameters;
            // Single throws when the key is missing or repeated, so each lookup also asserts the
            // key appears exactly once.
            string Value(string key) => parameters.Single(p => p.key == key).value;
            Assert.Equal("profile", Value("user_type"));

            var locales = scene.Resolve<LocaleManager>();
            // The locale parameter follows the second Glocale of the latest call: fr-CA is
            // replaced by es, and the first argument, de, never shows.
            locales.SetLocale(new Glocale("de"), new Glocale("fr-CA"));
            locales.SetLocale(new Glocale("de"), new Glocale("es"));
            Assert.Equal("es", Value("locale"));

            // Before login user_type is "profile"; logging in turns it into "user".
            await scene.Resolve<ILoginAccessController>().Login();
            Assert.Equal("user", Value("user_type"));
            var userTypes = scene.Resolve<UserTypeManager>();
            // Teacher is rejected with ArgumentException, and the parameter keeps its previous
            // value "user".
            Assert.Throws<ArgumentException>(() => userTypes.UserType = UserType.Teacher);
            Assert.Equal("user", Value("user_type"));
            // Only two entries remain after several updates, so changes replace existing keys
            // instead of appending new ones.
            Assert.Equal(2, parameters.Count);
        }

        [Fact]
        public void BackendSettingsCloneAndTheEnvironmentsTestButton()
        {
            var settings = new BackendSettings { host = "api.example", oauthSettings = new OAuthSettings { sessionDestructionEndpoint = "https://a.example/out" } };
            var clone = BackendSettings.Clone(settings);
            Assert.Equal("api.example", clone.host);
            // The nested OAuth settings are deep-copied, not shared, yet their endpoint value
            // carries over.
            Assert.NotSame(settings.oauthSettings, clone.oauthSettings);
            Assert.Equal("https://a.example/out", clone.oauthSettings.sessionDestructionEndpoint);

            var environment = ScriptableObject.CreateInstance<BackendEnvironment>();
            Host.Configure(environment, "{'subdomain':'api','topLevelDomain':'com','port':'8443','path':'v1','test':true}");
            // OnValidate is non-public, so reflection runs it. It turns test back to false and
            // joins the parts into https, subdomain "api", a fixed domain name, "com", port 8443
            // and path "v1".
            environment.GetType().GetMethod("OnValidate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(environment, null);
            Assert.False(environment.test);
            Assert.Equal("https://api.talrelin.com:8443/v1", environment.url);
        }
    }
}
