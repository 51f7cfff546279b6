/*
 * Holds a scene name alongside a serialized object reference, so that a scene can be stored as a
 * field and passed where a string is expected. Equality, hashing and both comparison operators use
 * only the name, so two instances with the same name match even if their object references differ.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = System.Object;

namespace TalreLin.SceneFieldUtility
{
    [Serializable]
    public class SceneField : ICloneable, IEquatable<SceneField>
    {
        [SerializeField] private UnityEngine.Object sceneAsset;

        [SerializeField] private string sceneName = "";

        public SceneField(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public string SceneName => sceneName;

        /// <summary>
        /// Looks the scene up by name among loaded scenes, so the result depends on what is loaded
        /// when it is called.
        /// </summary>
        public Scene Scene => SceneManager.GetSceneByName(sceneName);

        public static implicit operator string(SceneField sceneField)
        {
            return sceneField?.SceneName;
        }

        public static implicit operator bool(SceneField sceneField)
        {
            // False for a null reference, a null name or an empty name, so new SceneField("")
            // converts to false.
            return sceneField != null && sceneField.sceneName != null && sceneField.sceneName.Length > 0;
        }

        public object Clone()
        {
            return new SceneField(sceneName) { sceneAsset = sceneAsset };
        }

        public bool Equals(SceneField other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return sceneName == other.sceneName;
        }

        public override bool Equals(Object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type match, so a subclass instance never equals a base instance here.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SceneField) obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, which is consistent with Equals treating two null names as
            // equal.
            return sceneName?.GetHashCode() ?? 0;
        }

        public static bool operator ==(SceneField left, SceneField right)
        {
            // The static Equals returns true when both sides are null and false when only one is,
            // and otherwise calls the overridden Equals.
            return Object.Equals(left, right);
        }

        public static bool operator !=(SceneField left, SceneField right)
        {
            return !Object.Equals(left, right);
        }
    }
}
