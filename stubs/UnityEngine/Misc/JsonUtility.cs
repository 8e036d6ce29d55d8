// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's rules (public or [SerializeField] instance fields of
// serialisable types; no properties, statics, readonly, [NonSerialized], dictionaries or DateTime; enums as numbers; byte
// arrays as number lists; null strings, lists and [Serializable] objects written as empty ones), with the work done by
// Newtonsoft.Json through a contract resolver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public partial class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ByteListConverter() },
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringWriter sw = new StringWriter();
            using (JsonTextWriter w = new JsonTextWriter(sw))
            {
                w.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                w.Indentation = 4;
                JsonSerializer.Create(settings).Serialize(w, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> list = new List<JsonProperty>();
                foreach (FieldInfo f in Serial.Fields(type))
                {
                    if (IsObjectReference(f.FieldType))
                    {
                        // Fields holding engine objects, or arrays or lists of them, are dropped
                        // from both writing and reading here, while Unity still writes an entry
                        // for each one.
                        continue;
                    }
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    p.ValueProvider = new FieldValue(f);
                    list.Add(p);
                }
                return list;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Serial.Create(objectType);
                c.DefaultCreatorNonPublic = false;
                return c;
            }

            // UnityEngine.Object references are written by Unity as instance ids, which mean nothing outside the player.
            static bool IsObjectReference(Type t)
            {
                Type e = t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t);
                return typeof(Object).IsAssignableFrom(e);
            }
        }

        class FieldValue : IValueProvider
        {
            readonly FieldInfo field;

            public FieldValue(FieldInfo field)
            {
                this.field = field;
            }

            // A null field is written as the empty value Unity's serialiser gives it.
            public object GetValue(object target)
            {
                return field.GetValue(target) ?? Serial.Default(field.FieldType, 0);
            }

            public void SetValue(object target, object value)
            {
                field.SetValue(target, value);
            }
        }

        class ByteListConverter : JsonConverter<byte[]>
        {
            public override void WriteJson(JsonWriter writer, byte[] value, JsonSerializer serializer)
            {
                writer.WriteStartArray();
                foreach (byte b in value)
                {
                    writer.WriteValue((int)b);
                }
                writer.WriteEndArray();
            }

            public override byte[] ReadJson(JsonReader reader, Type objectType, byte[] existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                List<byte> bytes = new List<byte>();
                while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                {
                    bytes.Add(Convert.ToByte(reader.Value));
                }
                return bytes.ToArray();
            }
        }
    }
}
