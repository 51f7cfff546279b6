/*
 * Serializable per-profile settings, holding a culture name, an avatar key and a version string in
 * Unity-serialized fields and exposed as cloud-synchronizable profile metadata. Culture and
 * CultureName are two views of the same stored name. Equality and the hash use only the culture
 * name and the avatar, so two settings that differ only in Version compare equal.
 */
using System.Globalization;
using Ralvania.Profiles;
using Ralvania.Profiles.Synchronization.Metadata;
using UnityEngine;

namespace TalreLin.AccountServices.Profiles
{
    using System;

    [Serializable]
    public class ProfileSettings : IProfileCloudMetadata, IEquatable<ProfileSettings>
    {
        [SerializeField]
        private string cultureName;

        [SerializeField]
        private string avatar;

        [SerializeField]
        private string version;

        public CultureInfo Culture
        {
            // Builds a new CultureInfo from the stored name on every read. A null name makes the
            // constructor throw ArgumentNullException.
            get => new CultureInfo(cultureName);
            // Only the culture's Name is stored.
            set => cultureName = value.Name;
        }

        public string CultureName
        {
            get => cultureName;
            set => cultureName = value;
        }

        public string Avatar
        {
            get => avatar;
            set => avatar = value;
        }

        public string Version
        {
            get => version;
            set => version = value;
        }

        public bool Equals(ProfileSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return cultureName == other.cultureName && Avatar == other.Avatar;
        }

        public bool Equals(IProfileMetadata other)
        {
            return Equals(other as ProfileSettings);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((ProfileSettings) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication wrap instead of throwing. For hashes c and a
                // the result is (c*397) XOR a, with 0 used for a null field.
                return ((cultureName != null ? cultureName.GetHashCode() : 0) * 397) ^
                       (Avatar != null ? Avatar.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ProfileSettings left, ProfileSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ProfileSettings left, ProfileSettings right)
        {
            return !Equals(left, right);
        }
    }
}
