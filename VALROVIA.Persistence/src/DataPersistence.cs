/*
 * String storage where a key names a file: reading, writing, testing and removing a key each
 * become the matching file operation on the one path PathOf builds, with nothing cached in memory.
 */
using System.IO;
using UnityEngine;

namespace VALROVIA.Persistence
{
    public interface IFullDataStorage
    {
        bool HasKey(string key);
        string GetString(string key, string defaultValue = null);
        void SetString(string key, string value);
        void DeleteKey(string key);
    }

    /// <summary>
    /// Keeps each key in its own file under Application.persistentDataPath, the key prefix
    /// included in its path, so the data outlives the process.
    /// </summary>
    public class DataPersistence : IFullDataStorage
    {
        private readonly string keyPrefix;

        public DataPersistence(string keyPrefix = "")
        {
            this.keyPrefix = keyPrefix;
        }

        private string PathOf(string key) => Path.Combine(Application.persistentDataPath, keyPrefix + key);

        public bool HasKey(string key) => File.Exists(PathOf(key));

        public string GetString(string key, string defaultValue = null) =>
            HasKey(key) ? File.ReadAllText(PathOf(key)) : defaultValue;

        public void SetString(string key, string value)
        {
            var path = PathOf(key);
            // Creates any folders that a prefix or key containing separators implies, such as
            // save/ for the key save/slot1; without it, WriteAllText throws for a folder that does
            // not exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, value);
        }

        public void DeleteKey(string key) => File.Delete(PathOf(key));
    }
}
