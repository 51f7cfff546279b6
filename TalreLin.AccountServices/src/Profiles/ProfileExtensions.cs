/*
 * Extension methods that read and write a profile's settings and group list by fetching typed
 * metadata from the profile with GetOrCreate. Culture, culture name, avatar and version go through
 * ProfileSettings, and groups go through ProfileGroupMetadata. ToViewData combines both with the
 * profile's id and nickname into a ProfileViewData for display.
 */
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.Profiles.Views;
using Ralvania.Profiles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALROVIA.Backend.UserBackend;

namespace TalreLin.AccountServices.Profiles
{
    public static class ProfileExtensions
    {
        /// <summary>
        /// A profile counts as present exactly when Get returns a non-null value for the id.
        /// </summary>
        public static bool ContainsProfile(this IProfileManager self, string id) => self.Get(id) != null;

        public static string GetCultureName(this IProfile profile)
        {
            return profile
                .GetOrCreate<ProfileSettings>()
                .CultureName;
        }

        public static void SetCultureName(this IProfile profile, string cultureName)
        {
            profile.GetOrCreate<ProfileSettings>().CultureName = cultureName;
        }

        public static CultureInfo GetCulture(this IProfile profile)
        {
            return profile
                .GetOrCreate<ProfileSettings>()
                .Culture;
        }

        public static void SetCulture(this IProfile profile, CultureInfo cultureInfo)
        {
            profile.GetOrCreate<ProfileSettings>().Culture = cultureInfo;
            // The Culture setter and CultureName both write the same cultureName field in
            // ProfileSettings, so both end up holding cultureInfo.Name.
            profile.SetCultureName(cultureInfo.Name);
        }

        public static string GetAvatar(this IProfile profile)
        {
            return profile
                .GetOrCreate<ProfileSettings>()
                .Avatar;
        }

        public static void SetAvatar(this IProfile profile, string avatar)
        {
            profile.GetOrCreate<ProfileSettings>().Avatar = avatar;
        }

        public static IEnumerable<GroupInfo> GetGroups(this IProfile profile)
        {
            // Groups hands back the metadata's own list, not a copy.
            return profile.GetOrCreate<ProfileGroupMetadata>().Groups;
        }

        public static void SetGroups(this IProfile profile, IEnumerable<GroupInfo> groups)
        {
            // Replaces the existing groups, because the setter clears the list and then copies the
            // given sequence in.
            profile.GetOrCreate<ProfileGroupMetadata>().Groups = groups;
        }

        public static void AddGroup(this IProfile profile, GroupInfo groupInfo)
        {
            profile.GetOrCreate<ProfileGroupMetadata>().AddGroup(groupInfo);
        }

        public static void AddLocalGroup(this IProfile profile)
        {
            // Marks the profile as local, since IsOnline returns false for any profile holding a
            // group with id "local". The label comes from the localization key, and the code is
            // left empty.
            profile.AddGroup(new GroupInfo()
            {
                Id = "local",
                Name = LegacyLocalizationManager.Get("TalreLin.Profiles.LocalClassLabel"),
                Code = String.Empty
            });
        }
        public static IEnumerable<ProfileViewData.Group> GetGroupViewDatas(this IProfile profile)
        {
            return profile.GetGroups().Select(g => new ProfileViewData.Group
            {
                id = g.Id,
                name = g.Name,
                code = g.Code,
            });
        }

        public static string GetVersion(this IProfile profile)
        {
            return profile
                .GetOrCreate<ProfileSettings>()
                .Version;
        }

        /// <summary>
        /// All over an empty group list is true, so a profile with no groups counts as online. A
        /// single "local" group anywhere makes it false.
        /// </summary>
        public static bool IsOnline(this IProfile profile)
        {
            return profile
                .GetOrCreate<ProfileGroupMetadata>()
                .Groups
                .All(g => g.Id != "local");
        }

        /// <summary>
        /// interactable is copied as given. The avatar is looked up in the bundle by the stored
        /// avatar string. Groups are materialized into a list so the view data holds fixed values
        /// rather than a deferred projection.
        /// </summary>
        public static ProfileViewData ToViewData(this IProfile profile, ProfileAvatarBundle avatarBundle, bool interactable = false)
        {
            return new ProfileViewData
            {
                id = profile.Id,
                name = profile.Nickname,
                avatar = avatarBundle.GetAvatar(profile.GetAvatar()),
                groups = profile.GetGroupViewDatas().ToList(),
                interactable = interactable,
            };
        }
    }
}
