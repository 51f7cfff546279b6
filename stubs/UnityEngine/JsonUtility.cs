// Stand-in for UnityEngine.JsonUtility, handing on to Newtonsoft.Json with Unity's rules: public and
// [SerializeField] fields, never properties; [SerializeReference] fields keep their concrete type;
// references to engine objects are left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityRules() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        /// <summary>
        /// Newtonsoft's default adds JSON items to a list already in a field, whereas Unity's
        /// FromJsonOverwrite replaces that list.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Object.SerializedFields(objectType).Where(field => !typeof(Object).IsAssignableFrom(field.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (member.IsDefined(typeof(SerializeReference)))
                    property.TypeNameHandling = property.ItemTypeNameHandling = TypeNameHandling.Auto;
                return property;
            }
        }
    }
}
