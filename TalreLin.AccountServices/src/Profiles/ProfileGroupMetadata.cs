/*
 * Serializable profile metadata that keeps the profile's group list in a Unity-serialized field
 * and gives it value equality over that list. Two instances are equal when their groups match
 * element by element in order. The hash is built from the same sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALROVIA.Backend.UserBackend;

namespace TalreLin.AccountServices.Profiles
{
    using Ralvania.Profiles;
    using System;

    [Serializable]
    public class ProfileGroupMetadata : IProfileMetadata, IEquatable<ProfileGroupMetadata>
    {
        [SerializeField]
        private List<GroupInfo> groups = new List<GroupInfo>();
        public IEnumerable<GroupInfo> Groups
        {
            get => groups;
            // Clears and then copies, so the stored list stays the same object and holds only the
            // new groups.
            set
            {
                groups.Clear();
                groups.AddRange(value);
            }
        }

        public void AddGroup(GroupInfo groupInfo)
        {
            groups.Add(groupInfo);
        }

        public bool Equals(ProfileGroupMetadata other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Groups.SequenceEqual(other.Groups);
        }

        public bool Equals(IProfileMetadata other)
        {
            // Metadata of any other type casts to null, which the typed Equals rejects.
            if (Equals(other as ProfileGroupMetadata))
                return true;

            return false;
        }

        ///<inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((ProfileGroupMetadata) obj);
        }

        public override int GetHashCode()
        {
            if (Groups == null)
                return 0;

            // Order-sensitive polynomial hash: for groups hashing to 2 and 5 the result is
            // (0*31+2)*31+5 = 67, while the reverse order gives 157.
            return Groups.Aggregate(0, (hash, group) => hash * 31 + group.GetHashCode());
        }

        public static bool operator ==(ProfileGroupMetadata left, ProfileGroupMetadata right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ProfileGroupMetadata left, ProfileGroupMetadata right)
        {
            return !Equals(left, right);
        }
    }
}
