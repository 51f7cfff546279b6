using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VALROVIA.Persistence
{
    /// <summary>
    /// Writes [Serializable] classes by their fields, as Unity does, and records the concrete type
    /// where a field's declared type is an interface or base class.
    /// </summary>
    public class JsonSerializor
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
        };

        public string Serialize(object value) => JsonConvert.SerializeObject(value, settings);

        public T Deserialize<T>(string serialized) => JsonConvert.DeserializeObject<T>(serialized, settings);
    }
}
