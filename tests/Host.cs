using System.IO;
using UnityEngine;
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
        }

        public static T Configure<T>(T target, string json)
        {
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), target);
            return target;
        }
    }
}
