/*
 * Holds what a profile view shows: id, name, avatar sprite, groups and whether it responds to
 * input. ProfileAvatarBundle supplies the avatar sprites, looked up by name or picked at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalreLin.AccountServices.Profiles.Views
{
    [Serializable]
    public class ProfileViewData
    {
        [Serializable]
        public class Group
        {
            public string id;
            public string name;
            public string code;
        }

        public string id;
        public string name;
        public Sprite avatar;
        public List<Group> groups;
        public bool interactable;
    }

    /// <summary>
    /// The avatars a profile can take, found by name.
    /// </summary>
    public class ProfileAvatarBundle : ScriptableObject
    {
        [SerializeField]
        private List<Sprite> avatars;

        /// <summary>
        /// Compares against each sprite's asset name and returns null when none matches.
        /// </summary>
        public Sprite GetAvatar(string avatarName) => avatars.Find(avatar => avatar.name == avatarName);

        /// <summary>
        /// The int overload of Range excludes its upper bound, so the index runs from 0 to Count -
        /// 1.
        /// </summary>
        public Sprite GetRandomAvatar() => avatars[UnityEngine.Random.Range(0, avatars.Count)];
    }
}
