// The start: one console run doing the host's part that Unity and Zenject play for a scene, then one
// pass through the main flows from their own entry points. Usage: Example <diagnostics endpoint URL>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ralvania.Family.UserDialogSystem;
using Ralvania.Profiles;
using Ralvania.Profiles.Storage;
using TalreLin.AccountServices.Diagnostics.Installers;
using TalreLin.AccountServices.ExplorationMode;
using TalreLin.AccountServices.Installers;
using TalreLin.AccountServices.Profiles;
using TalreLin.AccountServices.Profiles.Views;
using TalreLin.AccountServices.SceneCustomizer;
using TalreLin.AccountServices.StatusMenu.Controllers;
using TalreLin.AccountServices.StatusMenu.Views;
using TalreLin.AccountServices.UserDialog.Choice;
using TalreLin.Diagnostics.Reports;
using TalreLin.SceneFieldUtility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VALROVIA.LoginAccess;
using Zenject;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        /// <summary>What the engine does when it loads a scene or prefab: serialized fields get their values.</summary>
        static T Set<T>(T target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            // Returning the target lets calls nest, as in the provider line below, where two
            // fields are set on one new component.
            return target;
        }

        /// <summary>
        /// Each call makes a new GameObject carrying only this component; with no parent it stays
        /// at the root of the scene.
        /// </summary>
        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>The user answers the dialog on screen, if there is one, with its ok button.</summary>
        static string Answer()
        {
            var dialog = Object.FindObjectOfType<ChoiceUserDialog>();
            // Also the result when the wait before the call timed out without a dialog appearing.
            if (dialog == null) return "(no dialog)";
            // The text is captured before ok is pressed, so the returned message is the one that
            // was on screen when the user answered.
            var message = ((Text) typeof(UserDialog).GetField("message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).text;
            ((Button) typeof(ChoiceUserDialog).GetField("okButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).onClick.Invoke();
            return message;
        }

        public static async Task<int> Main(string[] args)
        {
            // Exactly one argument is taken: the endpoint that is pasted into both diagnostics
            // installers below.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: Example <diagnostics endpoint URL>, such as http://127.0.0.1:8080/report");
                return 1;
            }
            // A new folder for each run, named with the 32 hex digits of a fresh Guid, so anything
            // written under persistentDataPath starts empty every time.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-example-" + Guid.NewGuid().ToString("N"));
            Application.isEditor = true;
            SceneManager.LoadScene("ScLoginAccess");

            // The scene and its prefabs.
            var dialogs = Add<UserDialogManager>("Dialogs");
            // The canvas and the dialog prefab are registered under the same paths that the
            // provider is given below, so it can load them with Resources.
            Resources.Add("UI/Canvas", Add<Canvas>("Canvas").gameObject);
            var prefab = Add<ChoiceUserDialog>("ChoiceDialog");
            // Fills the prefab's serialized Text and Button fields with child objects, as a saved
            // prefab would hold them; Answer later reads "message" and clicks "okButton".
            foreach (var field in new[] { "title", "message", "okLabel", "cancelLabel" }) Set(prefab, field, Add<Text>(field, prefab.transform));
            foreach (var field in new[] { "okButton", "cancelButton" }) Set(prefab, field, Add<Button>(field, prefab.transform));
            Resources.Add("UI/ChoiceDialog", prefab.gameObject);
            var provider = Set(Set(Add<ChoiceUserDialogProvider>("ChoiceDialogs"), "userDialogPrefabResourcePath", "UI/ChoiceDialog"), "canvasPrefabResourcePath", "UI/Canvas");
            Resources.Add("UI/Badge", new GameObject("Badge"));
            var menu = Add<Transform>("StatusMenu");
            var logoutView = Add<LoginAccessSimpleDialogView>("LogoutDialog");
            var logout = Set(Add<LogoutLoginAccessDialogController>("Logout"), "simpleDialogView", logoutView);
            var customizer = Add<SceneCustomizationContainer>("Customizer");
            // One container holding the status menu transform, so elements the bundle places
            // through the customizer can end up under menu, whose children are counted after
            // Start.
            customizer.containers = new System.Collections.Generic.List<SceneCustomizationContainer.SceneCustomContainer> { new SceneCustomizationContainer.SceneCustomContainer { transform = menu } };
            var bundle = ScriptableObject.CreateInstance<ScriptableSceneCustomElementBundle>();
            // The bundle's one element points at the UI/Badge prefab registered above.
            JsonUtility.FromJsonOverwrite("{\"elements\":[{\"prefabResource\":\"UI/Badge\"}]}", bundle);

            var installer = Add<AccountServicesInstaller>("AccountServices");
            // The token expires one hour ahead in Unix seconds: if the clock read 1700000000,
            // expiresAt would be 1700003600. The user id is given as learner-1.
            JsonUtility.FromJsonOverwrite("{\"oAuthManager\":{\"token\":{\"accessToken\":\"example\",\"expiresAt\":" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() +
                "},\"settings\":{}},\"userService\":{\"user\":{\"id\":\"learner-1\"}}}", installer);
            Set(Set(installer, "userDialogManager", dialogs), "explorationModeDialogController", Add<ExplorationModeDialogController>("Exploration"));
            Set(installer, "profileAvatarBundle", Set(ScriptableObject.CreateInstance<ProfileAvatarBundle>(), "avatars", new System.Collections.Generic.List<Sprite> { new Sprite { name = "fox" } }));
            var start = Set(ScriptableObject.CreateInstance<ProfileSessionSceneCommand>(), "scene", new SceneField("Game"));
            var quit = ScriptableObject.CreateInstance<ProfileSessionQuitCommand>();
            (installer.sessionSettings.start, installer.sessionSettings.reload, installer.sessionSettings.quit) = (start, start, quit);
            var diagnostics = Add<DiagnosticsReporterMonoInstaller>("Diagnostics");
            // The URL goes into the JSON text as is, so it must not contain a double quote or
            // backslash.
            JsonUtility.FromJsonOverwrite("{\"endpoint\":\"" + args[0] + "\"}", diagnostics);
            var standalone = ScriptableObject.CreateInstance<DiagnosticsScriptableInstaller>();
            JsonUtility.FromJsonOverwrite("{\"reporterSettings\":{\"endpoint\":\"" + args[0] + "\"}}", standalone);

            // The scene context: installers, injection, then Initialize and Start.
            var container = new DiContainer();
            // Each installer gets its own fields injected before it installs bindings, as a scene
            // context does.
            foreach (var sceneInstaller in new MonoInstaller[] { installer, diagnostics, customizer })
            {
                container.Inject(sceneInstaller);
                sceneInstaller.InstallBindings();
            }
            container.Inject(bundle);
            bundle.InstallBindings();
            // The standalone installer binds into the same container and returns the reporter used
            // after the deep link.
            var reporter = standalone.InstallStandalone(container);
            container.ResolveRoots();
            // These objects are not made by the container, so they are injected here, after every
            // binding is in place.
            foreach (var injected in new object[] { container.Resolve<ExplorationModeDialogController>(), logout, customizer }) container.Inject(injected);
            // Initialize runs on every IInitializable only after all injection, and before any
            // Start is sent below.
            container.ResolveAll<IInitializable>().ForEach(initializable => initializable.Initialize());
            // Start is sent only to these three components, in this order.
            foreach (var behaviour in new MonoBehaviour[] { provider, logout, customizer }) behaviour.SendMessage("Start");
            Console.WriteLine($"Scene customized: {menu.childCount} element(s) under the status menu");

            // Sign in, then out through the logout dialog.
            var login = container.Resolve<ILoginAccessController>();
            // The installer JSON above supplied the access token and user id that this sign-in
            // works with.
            var user = await login.Login();
            Console.WriteLine($"Signed in: {user.Id}, session valid: {login.LoggedInAndSessionValid()}");
            logoutView.SetVisible(true);
            Console.WriteLine($"Signed out through the logout dialog: logged in {login.LoggedIn}");

            // A diagnostics deep link sends a report without asking, then acknowledges it.
            Application.ActivateDeepLink(BuildEnvScheme() + "://diagnostics");
            // Polls every 50 ms for up to 10000 ms, about 200 checks, for the dialog to appear; if
            // it never does, Answer reports no dialog.
            for (var waited = 0; Object.FindObjectOfType<ChoiceUserDialog>() == null && waited < 10000; waited += 50) await Task.Delay(50);
            Console.WriteLine($"Diagnostics deep link: {Answer()}");
            // Only DiagnosticsReporterException is caught here; any other failure of Report ends
            // Main with that exception.
            try
            {
                await reporter.Report("Sent by the standalone diagnostics installer");
                Console.WriteLine("Standalone reporter: report sent");
            }
            catch (DiagnosticsReporterException e)
            {
                Console.WriteLine($"Standalone reporter: {e.Message}");
            }

            // A profile's session, started and quit.
            container.Resolve<ProfileManager>().SetState(new ProfileManagerState { profiles = { new Profile("p1", "Ana") } });
            var session = container.Resolve<ProfileSessionCommandManager>().Open("p1");
            var play = await session.Start();
            Console.WriteLine($"Profile session started for {session.Profile}: play session {play != null}, scene {SceneManager.GetActiveScene().name}");
            await session.Quit();
            Console.WriteLine($"Profile session quit: scene {SceneManager.GetActiveScene().name}");
            // 0 after a full pass; 1 is only returned for a wrong argument count.
            return 0;
        }

        static string BuildEnvScheme() => TalreLin.AccountServices.BuildEnv.instance.GetPref("BUILD_CUSTOM_URI_SCHEME");
    }
}
