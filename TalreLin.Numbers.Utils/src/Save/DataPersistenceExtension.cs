/*
 * Saves and loads strings by path through one shared DataPersistence instance, created once with a
 * fixed prefix; loading passes an empty default to GetString.
 */
using Newtonsoft.Json;
using VALROVIA.Persistence;

namespace TalreLin.Numbers.Utils.Save
{
    public static class DataPersistenceExtension
    {
        static DataPersistence m_Instance = new DataPersistence("VALROVIA_DATA/");


        public static void SaveData(string path, string data)
        {
            m_Instance.SetString(path, data);
        }

        public static string LoadData(string path)
        {
            return m_Instance.GetString(path, "");
        }
    }
}
