using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What the tests do in the host's place: a fresh data folder and a desktop player.
    /// </summary>
    public static class Host
    {
        public static void Reset()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Application.isEditor = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.OpenedURLs.Clear();
            SceneManager.LoadScene("Test");
        }

        /// <summary>Sets a serialized field as the inspector would, references to engine objects included.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        public static T Configure<T>(T target, string json)
        {
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), target);
            return target;
        }
    }
}
