/*
 * Covers profiles: metadata extension methods and view data, and equality of settings and group
 * metadata. It also covers restoring and saving the profile state through DataPersistence, and the
 * patcher that fills a missing avatar and culture. Finally it checks play sessions being started,
 * reloaded, quit and torn down behind transitions. The scene-level tests build a Scene, seed its
 * state before Start, then resolve services from it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Ralvania.Profiles;
using Ralvania.Profiles.Session;
using Ralvania.Profiles.Storage;
using TalreLin.AccountServices.Login;
using TalreLin.AccountServices.Login.Controllers;
using TalreLin.AccountServices.Profiles;
using TalreLin.AccountServices.Profiles.Views;
using TalreLin.Commands;
using TalreLin.SceneFieldUtility;
using TalreLin.Transitions;
using UnityEngine;
using UnityEngine.SceneManagement;
using VALROVIA.Backend.UserBackend;
using VALROVIA.Persistence;
using Xunit;
using Zenject;

namespace Tests
{
    public class ProfilesTests
    {
        /// <summary>
        /// A new profile with id "p1" and nickname "Ana" on each call.
        /// </summary>
        static Profile Ana() => new Profile("p1", "Ana");

        [Fact]
        public void ProfileExtensionsReadAndWriteTheMetadata()
        {
            var profile = Ana();
            Assert.True(profile.IsOnline());
            profile.SetCulture(new CultureInfo("fr-CA"));
            profile.SetAvatar("owl");
            profile.AddGroup(new GroupInfo { Id = "g1", Name = "CM1", Code = "X1" });
            Assert.Equal("fr-CA", profile.GetCultureName());
            Assert.Equal("fr-CA", profile.GetCulture().Name);
            Assert.True(profile.IsOnline());
            profile.AddLocalGroup();
            // Adding a named group keeps the profile online; only the local group turns it
            // offline.
            Assert.False(profile.IsOnline());

            var bundle = ScriptableObject.CreateInstance<ProfileAvatarBundle>();
            var owl = new Sprite { name = "owl" };
            Host.Set(bundle, "avatars", new System.Collections.Generic.List<Sprite> { owl });
            var view = profile.ToViewData(bundle, true);
            Assert.Equal(("p1", "Ana", owl, true), (view.id, view.name, view.avatar, view.interactable));
            // The local group is shown as "On this device", after the named group.
            Assert.Equal(new[] { "CM1", "On this device" }, view.groups.Select(g => g.name));
            // GetGroups yields the same sequence each time it is enumerated.
            Assert.Equal(profile.GetGroups(), profile.GetGroups().ToList());
        }

        [Fact]
        public void SettingsAndGroupsEquality()
        {
            var settings = new ProfileSettings { CultureName = "fr", Avatar = "owl", Version = "1" };
            var same = new ProfileSettings { CultureName = "fr", Avatar = "owl", Version = "2" };
            // Version takes no part in equality or the hash code: the two settings differ only
            // there.
            Assert.True(settings == same && settings.Equals((IProfileMetadata) same));
            Assert.Equal(settings.GetHashCode(), same.GetHashCode());
            Assert.True(settings != new ProfileSettings { CultureName = "en", Avatar = "owl" });
            // Settings are not equal to group metadata.
            Assert.False(settings.Equals(new ProfileGroupMetadata()));

            GroupInfo a = new GroupInfo { Id = "a" }, b = new GroupInfo { Id = "b" };
            var groups = new ProfileGroupMetadata { Groups = new[] { a, b } };
            Assert.True(groups == new ProfileGroupMetadata { Groups = new[] { a, b } });
            // Group order counts: the same groups in reverse order are unequal.
            Assert.True(groups != new ProfileGroupMetadata { Groups = new[] { b, a } });
            Assert.False(groups.Equals((IProfileMetadata) settings));
        }

        [Fact]
        public async Task StorerRestoresTheSavedProfilesAndSavesEachChange()
        {
            var scene = new Scene();
            var saved = Ana();
            saved.SetAvatar("fox");
            saved.SetCultureName("de");
            // The state is written under the storer's key before Start, so starting the scene
            // restores it.
            new DataPersistence("AccountServices/").SetString(Ralvania.Profiles.Storage.ProfileManagerStorer.storageKey,
                new JsonSerializor().Serialize(new ProfileManagerState { profiles = { saved } }));
            scene.Start();

            var profiles = scene.Resolve<ProfileManager>();
            var restored = profiles.Get("p1");
            Assert.Equal(("Ana", "fox"), (restored.Nickname, restored.GetAvatar()));
            restored.SetAvatar("owl");
            // SynchronizedUpdate writes the changed profile back, which a fresh read from storage
            // confirms.
            await profiles.SynchronizedUpdate(restored);
            var stored = new JsonSerializor().Deserialize<ProfileManagerState>(new DataPersistence("AccountServices/").GetString(Ralvania.Profiles.Storage.ProfileManagerStorer.storageKey));
            Assert.Equal("owl", stored.profiles.Single().GetAvatar());
        }

        [Fact]
        public void PatcherFillsMissingAvatarsAndCulturesAndSyncsOnce()
        {
            var scene = new Scene();
            var complete = Ana();
            complete.SetAvatar("cat");
            complete.SetCultureName("de");
            // Leo has no avatar or culture; the other profile already has both and must keep them.
            scene.Resolve<ProfileManager>().SetState(new ProfileManagerState { profiles = { new Profile("p2", "Leo"), complete } });
            var changes = 0;
            // Subscribes before Start runs the patcher, so every state change made by patching is
            // counted.
            scene.Resolve<ProfileManager>().Subscribe(UniRx.Observer.Create<ProfileManagerState>(_ => changes++));
            scene.Start();

            var leo = scene.Resolve<ProfileManager>().Get("p2");
            // Leo's avatar must be one of the two the test accepts, and his missing culture
            // becomes "en".
            Assert.Contains(leo.GetAvatar(), new[] { "fox", "owl" });
            Assert.Equal("en", leo.GetCultureName());
            Assert.Equal(("cat", "de"), (complete.GetAvatar(), complete.GetCultureName()));
            // Patching both profiles produces a single notification.
            Assert.Equal(1, changes);
        }

        class Loads : ProfileSessionCommand
        {
            [Inject]
            public ITransitionerManager transitions;
            public bool coveredWhileRunning;

            public override async UniTask Execute(CancellationToken cancellationToken = default, IProgress<float> progress = null)
            {
                // Records whether the transition cover was up while the command ran.
                coveredWhileRunning = ((TransitionerManager) transitions).Covered;
            }
        }

        [Theory]
        [InlineData(false, "ScLoginAccess")]
        [InlineData(true, "MainMenu")]
        public async Task SessionsStartReloadAndQuitBehindTransitions(bool teacher, string quitScene)
        {
            var start = ScriptableObject.CreateInstance<ProfileSessionSceneCommand>();
            Host.Set(start, "scene", new SceneField("Game"));
            var reload = ScriptableObject.CreateInstance<Loads>();
            var quit = ScriptableObject.CreateInstance<ProfileSessionQuitCommand>();
            // The Loads instance serves as both the reload and the tear-down command, so
            // coveredWhileRunning shows how each one ran.
            var scene = new Scene(sessions: new ProfileSessionCommandManager.Session.Settings { start = start, reload = reload, quit = quit, tearDown = reload });
            scene.Resolve<ProfileManager>().SetState(new ProfileManagerState { profiles = { Ana() } });
            scene.Start();
            // Being a teacher changes where quitting leads: MainMenu instead of ScLoginAccess.
            if (teacher) Host.Set(scene.Resolve<UserTypeManager>(), "userType", UserType.Teacher);

            var session = scene.Resolve<ProfileSessionCommandManager>().Open("p1");
            // Reload and Quit are refused before Start, while there is no play session yet.
            await Assert.ThrowsAsync<InvalidOperationException>(() => session.Reload().AsTask());
            await Assert.ThrowsAsync<InvalidOperationException>(() => session.Quit().AsTask());
            var play = await session.Start();
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            var reloaded = await session.Reload();
            // Reloading replaces the play session with a new one and runs behind the cover.
            Assert.NotSame(play, reloaded);
            Assert.True(reload.coveredWhileRunning);

            Assert.Same(reloaded, await session.Quit());
            // Quit returns the current play session, paused, and detaches it from the session.
            Assert.True(((ProfilePlaySession) reloaded).Paused);
            Assert.Null(session.PlaySession);
            Assert.Equal(quitScene, SceneManager.GetActiveScene().name);

            // With transitions off, tear-down runs uncovered, so the flag set to true beforehand
            // is overwritten with false.
            scene.Sessions.transitionEnabled = false;
            await session.Start();
            reload.coveredWhileRunning = true;
            Assert.True(((ProfilePlaySession) await session.TearDown()).Paused);
            Assert.False(reload.coveredWhileRunning);
        }
    }
}
