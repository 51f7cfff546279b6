/*
 * Profile session manager whose sessions come from an injected Zenject factory, together with the
 * Session type such a factory can build. A Session moves a profile's play session through start,
 * reload and quit, wrapping each in a transition from ITransitionerManager and running a
 * configured command inside it. Start and Reload put a new ProfilePlaySession into PlaySession
 * before their command runs, while Quit pauses and clears it first. Reload and Quit require an
 * existing play session, so Start must come first. Errors are logged through Debug.LogException
 * and rethrown.
 */
using Cysharp.Threading.Tasks;
using Ralvania.Profiles;
using Ralvania.Profiles.Session;
using TalreLin.Commands;
using TalreLin.Transitions;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.Profiles
{
    using System;

    /// <summary>
    /// Factory delegate for profile context
    /// </summary>
    public class ProfileSessionCommandManager : ProfileSessionManager
    {
        private readonly IFactory<IProfile, IProfileSession> factory;

        public ProfileSessionCommandManager(IProfileManager profileManager, IFactory<IProfile, IProfileSession> factory)
            : base(profileManager)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Each call is delegated entirely to the injected factory.
        /// </summary>
        protected override IProfileSession CreateProfileContext(IProfile profile)
        {
            return factory.Create(profile);
        }

        public class Session : ProfileSession
        {
            [Serializable]
            public class Settings
            {
                /// <summary>
                /// start runs inside Start, reload inside Reload, quit inside Quit and tearDown in
                /// TearDown. Only tearDown is checked for null; the others are executed without a
                /// check.
                /// </summary>
                public ICommand start, reload, quit, tearDown;
                /// <summary>
                /// Used for both the in and the out transition of every Start, Reload and Quit.
                /// </summary>
                public bool transitionEnabled = true;
            }

            private ITransitionerManager transitionerManager;

            private readonly Settings settings;

            public Session(IProfile profile, Settings settings, ITransitionerManager transitionerManager) : base(profile)
            {
                this.transitionerManager = transitionerManager;
                this.settings = settings;
            }

            public override async UniTask<IProfilePlaySession> Start()
            {
                try
                {
                    await transitionerManager.Transition(async token =>
                    {
                        // A new play session replaces whatever PlaySession held, because Start
                        // does not check for an existing one.
                        this.PlaySession = new ProfilePlaySession(Profile);
                        await settings.start.Execute();
                    }, transitionIn: settings.transitionEnabled, transitionOut: settings.transitionEnabled);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }

                return PlaySession;
            }

            public override async UniTask<IProfilePlaySession> Reload()
            {
                // Reload only refreshes an existing session, so calling it before Start or after
                // Quit throws.
                if (PlaySession == null)
                    throw new InvalidOperationException($"no play session for profile {Profile}");

                try
                {
                    await transitionerManager.Transition(async token =>
                    {
                        this.PlaySession = new ProfilePlaySession(Profile);
                        await settings.reload.Execute();
                    }, transitionIn: settings.transitionEnabled, transitionOut: settings.transitionEnabled);

                    return this.PlaySession;

                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }

            public override async UniTask<IProfilePlaySession> Quit()
            {
                if (PlaySession == null)
                    throw new InvalidOperationException($"no play session for profile {Profile}");

                try
                {
                    PlaySession.Pause();
                    var releasedPlaySession = PlaySession;
                    // PlaySession is cleared before the quit command runs. If the transition or
                    // command then fails, the session stays null and a later Reload or Quit
                    // throws.
                    PlaySession = null;

                    await transitionerManager.Transition(async token =>
                    {
                        await settings.quit.Execute();
                    }, transitionIn: settings.transitionEnabled, transitionOut: settings.transitionEnabled);

                    // The paused session is returned to the caller even though this session no
                    // longer holds it.
                    return releasedPlaySession;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            }

            public override async UniTask<IProfilePlaySession> TearDown()
            {
                // The optional tearDown command runs before the base teardown, and its exceptions
                // are not caught here.
                if (settings.tearDown != null)
                {
                    await settings.tearDown.Execute();
                }

                return await base.TearDown();
            }
        }
    }
}
