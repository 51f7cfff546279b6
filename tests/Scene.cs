/*
 * Builds a test scene for the account services: it resets the host, registers the choice dialog,
 * configures the account services installer from JSON and runs its bindings into one container.
 * Tests then add their own components and call Start, which injects and initializes everything.
 * They drive the choice dialog through Answer and Message. Start must come after the constructor
 * and after any bindings a test installs by hand, because it resolves the container's roots first.
 */
using System.Collections.Generic;
using System.Linq;
using TalreLin.AccountServices.ExplorationMode;
using TalreLin.AccountServices.Installers;
using TalreLin.AccountServices.Profiles;
using TalreLin.AccountServices.Profiles.Views;
using TalreLin.AccountServices.UserDialog.Choice;
using UnityEngine;
using Zenject;

namespace Tests
{
    /// <summary>
    /// The host's scene for TalreLin.AccountServices: dialogs, the account services installer run
    /// as a scene context would, and the scene's objects injected and started.
    /// </summary>
    public class Scene
    {
        public readonly DiContainer Container = new DiContainer();
        public readonly AccountServicesInstaller Installer;
        public readonly ProfileSessionCommandManager.Session.Settings Sessions;

        public Scene(string endpoint = "http://127.0.0.1:9/", string token = "A", ProfileSessionCommandManager.Session.Settings sessions = null)
        {
            Host.Reset();
            // Maps ChoiceUserDialog to its provider; the manager this returns is handed to the
            // installer below.
            var dialogs = Host.Dialogs((typeof(ChoiceUserDialog), typeof(ChoiceUserDialogProvider)));
            var avatars = ScriptableObject.CreateInstance<ProfileAvatarBundle>();
            // Two named sprites give the avatar bundle something to hand out.
            Host.Set(avatars, "avatars", new List<Sprite> { new Sprite { name = "fox" }, new Sprite { name = "owl" } });
            Installer = Host.Add<AccountServicesInstaller>("Installer");
            // Single-quoted JSON fills the installer's serialized settings, with the endpoint and
            // token parameters spliced in so a test can change them.
            Host.Configure(Installer, $"{{'oAuthManager':{{'token':{{'accessToken':'{token}','expiresAt':9999999999}},'settings':{{}}}}," +
                $"'userService':{{'user':{{'id':'u1'}}}},'connectionSettings':{{'endpoint':'{endpoint}'}},'appCatalogSettings':{{'appCatalog':'https://apps.example/'}}}}");
            Host.Set(Host.Set(Installer, "userDialogManager", dialogs), "profileAvatarBundle", avatars);
            Host.Set(Installer, "explorationModeDialogController", Host.Add<ExplorationModeDialogController>("Exploration dialog"));
            // A null sessions argument keeps the installer's own settings; either way Sessions
            // exposes the ones in effect.
            Sessions = Installer.sessionSettings = sessions ?? Installer.sessionSettings;
            // The installer is injected before InstallBindings, so its own dependencies are filled
            // when it binds.
            Container.Inject(Installer);
            Installer.InstallBindings();
        }

        public T Resolve<T>() => Container.Resolve<T>();

        /// <summary>Injects what the installers queued and the scene's objects, then starts them and every IInitializable, as the host does.</summary>
        public Scene Start(params MonoBehaviour[] behaviours)
        {
            Container.ResolveRoots();
            // The exploration dialog controller comes from the container and is injected along
            // with the given behaviours, but the loop below sends Start only to the given
            // behaviours.
            foreach (var behaviour in behaviours.Append(Resolve<ExplorationModeDialogController>())) Container.Inject(behaviour);
            // Initialize runs after every injection, so each initializable finds the behaviours
            // already filled.
            foreach (var initializable in Container.ResolveAll<IInitializable>()) initializable.Initialize();
            foreach (var behaviour in behaviours) behaviour.SendMessage("Start");
            return this;
        }

        public static T Add<T>(string name = null) where T : Component => Host.Add<T>(name ?? typeof(T).Name);

        /// <summary>The choice dialog on screen answers: its ok or cancel button is pressed.</summary>
        public static void Answer(bool ok) => Host.Click<ChoiceUserDialog>(ok ? "okButton" : "cancelButton");

        /// <summary>
        /// Reads the text of the first ChoiceUserDialog Unity finds, so it expects a single dialog
        /// on screen.
        /// </summary>
        public static string Message => ((UnityEngine.UI.Text) Host.Get(Object.FindObjectOfType<ChoiceUserDialog>(), "message")).text;
    }
}
