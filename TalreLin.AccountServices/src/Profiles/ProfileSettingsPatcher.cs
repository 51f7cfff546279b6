/*
 * Fills in missing avatar and culture settings on profiles and pushes the changed profiles through
 * the synchronizing profile manager. When Zenject initializes the patcher, every profile the
 * manager enumerates is patched in a fire-and-forget task. Patch can also be called directly for a
 * single profile. Dispose cancels pending synchronizations through a shared token source.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Profiles;
using Ralvania.Profiles.Synchronization;
using TalreLin.AccountServices.Profiles.Views;
using UnityEngine;
using VALROVIA.Glocalization;
using Zenject;

namespace TalreLin.AccountServices.Profiles
{
    /// <summary>
    /// Gives profiles without an avatar a random avatar and profiles without a culture the default UI culture.
    /// </summary>
    public class ProfileSettingsPatcher : IInitializable, IDisposable
    {
        private readonly ISyncProfileManager profileManager;
        private readonly ProfileAvatarBundle profileAvatarBundle;
        private readonly LocaleManager localeManager;
        /// <summary>
        /// Owned by this patcher and linked into every Patch call, so Dispose can cancel all of
        /// them.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public ProfileSettingsPatcher(
            ISyncProfileManager profileManager,
            ProfileAvatarBundle profileAvatarBundle,
            LocaleManager localeManager)
        {
            this.profileManager = profileManager;
            this.profileAvatarBundle = profileAvatarBundle;
            this.localeManager = localeManager;
        }

        public void Initialize()
        {
            Patch();
        }

        private void Patch()
        {
            foreach (var profile in profileManager)
            {
                // Forget starts each patch without awaiting it. Initialize therefore returns
                // before any synchronization finishes, and patches for different profiles may
                // overlap.
                Patch(profile).Forget();
            }
        }

        public async UniTask Patch(IProfile profile, CancellationToken cancellationToken = new CancellationToken())
        {
            // The linked source cancels when either the caller's token or this patcher's token
            // fires, and using disposes it when Patch returns.
            using var cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken,
                cancellationTokenSource.Token);

            bool needUpdate = false;
            // Only the random avatar's name is stored, and ToViewData later passes that same
            // string to the bundle's GetAvatar.
            if (string.IsNullOrEmpty(profile.GetAvatar()))
            {
                profile.SetAvatar(profileAvatarBundle.GetRandomAvatar().name);
                needUpdate = true;
            }
            // SetCulture writes the default UI culture and its name, so a null or empty culture
            // name is replaced but an existing one is kept.
            if (string.IsNullOrEmpty(profile.GetCultureName()))
            {
                profile.SetCulture(localeManager.DefaultLocaleUI);
                needUpdate = true;
            }

            // A profile that already holds both values is not synchronized at all.
            if (needUpdate)
            {
                Debug.Log($"===> Setting default values for profile {profile}");
                await profileManager.SynchronizedUpdate(profile, cancellation.Token);
            }
        }

        public void Dispose()
        {
            // Cancel comes before Dispose so that pending synchronizations observe the
            // cancellation.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }
    }
}
