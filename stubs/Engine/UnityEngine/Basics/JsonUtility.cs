// Stand-in for the engine's JsonUtility (UnityEngine): JSON over an object's serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Writes and reads the fields the engine saves: public fields and non-public fields marked
    /// [SerializeField] (a [field: SerializeField] property is saved through its backing field), never
    /// properties, static fields, [NonSerialized] fields or delegates. Nested objects follow the same rule.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldsResolver(),
            // A list or object that a field starts with is replaced by the JSON's, not added to.
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// The object's serialized fields as compact JSON; "" for null.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }

            return JsonConvert.SerializeObject(obj, Formatting.None, Settings);
        }

        /// <summary>
        /// A new T with the fields that the JSON names; fields it leaves out keep their defaults.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        private sealed class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                // Base types first, so the JSON lists inherited fields before the type's own.
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }

                List<JsonProperty> properties = new List<JsonProperty>();
                HashSet<string> names = new HashSet<string>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(field))
                        {
                            continue;
                        }

                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        property.Ignored = false;
                        if (names.Add(property.PropertyName))
                        {
                            properties.Add(property);
                        }
                    }
                }

                return properties;
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    return false;
                }

                return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
            }
        }
    }
}
