/*
 * Creates profile sessions and a command that loads a scene for them. ProfileSessionFactory is
 * Zenject's factory from a profile to a session and builds a new
 * ProfileSessionCommandManager.Session on each call around one shared settings object and one
 * transitioner manager. ProfileSessionSceneCommand is a ScriptableObject asset that loads the
 * scene set in its field.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Profiles;
using Ralvania.Profiles.Session;
using TalreLin.SceneFieldUtility;
using TalreLin.Transitions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TalreLin.AccountServices.Profiles
{
    /// <summary>
    /// Builds each profile's session with the shared session settings and transitions.
    /// </summary>
    public class ProfileSessionFactory : IFactory<IProfile, IProfileSession>
    {
        private readonly ProfileSessionCommandManager.Session.Settings settings;
        private readonly ITransitionerManager transitionerManager;

        public ProfileSessionFactory(ProfileSessionCommandManager.Session.Settings settings, ITransitionerManager transitionerManager)
        {
            this.settings = settings;
            this.transitionerManager = transitionerManager;
        }

        public IProfileSession Create(IProfile profile)
        {
            // Every session gets the same settings object, so the commands it holds are shared by
            // all sessions.
            return new ProfileSessionCommandManager.Session(profile, settings, transitionerManager);
        }
    }

    /// <summary>
    /// Loads the scene of its field, such as the game's scene when a play session starts.
    /// </summary>
    [CreateAssetMenu(menuName = "TalreLin/Account Services/Profiles/Create ProfileSessionSceneCommand", fileName = "ProfileSessionSceneCommand")]
    public class ProfileSessionSceneCommand : ProfileSessionCommand
    {
        [SerializeField]
        private SceneField scene;

        public override async UniTask Execute(CancellationToken cancellationToken = new CancellationToken(), IProgress<float> progress = null)
        {
            // LoadSceneAsync without a mode loads in Single mode and unloads the scenes already
            // open; the task ends once loading is done.
            await SceneManager.LoadSceneAsync(scene);
        }
    }
}
