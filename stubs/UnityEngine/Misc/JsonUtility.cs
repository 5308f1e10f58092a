// Stand-in for Unity's UnityEngine.JsonUtility: Unity's serialization rules, the JSON work handed on to Newtonsoft.Json (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        });

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw))
                serializer.Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// Unity refuses MonoBehaviour and ScriptableObject types here and points to
        /// FromJsonOverwrite, but this stub checks only for a null type.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            if (type == null) throw new ArgumentNullException("type");
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                {
                    if (!r.Read() || r.TokenType != JsonToken.StartObject) throw new ArgumentException("JSON must represent an object type.");
                    var result = serializer.Deserialize(r, type);
                    if (r.Read() && r.TokenType != JsonToken.Comment) throw new ArgumentException("JSON parse error: The document root must not follow by other values.");
                    return result;
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Unity's rules: fields only (no properties); public or [SerializeField]; not static, readonly or [NonSerialized];
        // of a serializable type: primitive, enum, string, Unity struct (Vector3, Color...), [Serializable] class/struct, or a List<T>/T[] of those.
        class UnityContractResolver : DefaultContractResolver
        {
            public UnityContractResolver() { IgnoreSerializableInterface = true; IgnoreSerializableAttribute = true; }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    c.OverrideCreator = null;
                    c.CreatorParameters.Clear();
                }
                return c;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    if (t.IsValueType || !IsUnityType(t)) chain.Insert(0, t);
                var list = new List<JsonProperty>();
                foreach (var t in chain)
                {
                    var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (IsUnityType(t) ? 0 : BindingFlags.NonPublic);
                    foreach (var f in t.GetFields(flags))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType)) continue;
                        var p = CreateProperty(f, memberSerialization);
                        p.Readable = p.Writable = true;
                        p.Ignored = false;
                        p.ValueProvider = new UnityValueProvider(p.ValueProvider, f.FieldType);
                        list.RemoveAll(x => x.PropertyName == p.PropertyName);
                        list.Add(p);
                    }
                }
                return list;
            }

            static bool IsUnityType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

            static bool IsSerializable(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
                return IsElement(t);
            }

            static bool IsElement(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
                if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
                if (IsUnityType(t)) return t.IsValueType;
                return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !typeof(IEnumerable).IsAssignableFrom(t);
            }
        }

        // Unity writes a null string as "", a null list/array as [] and a null nested class as an (empty) object
        class UnityValueProvider : IValueProvider
        {
            sealed class Empty { }
            static readonly Empty empty = new Empty();
            readonly IValueProvider inner;
            readonly Type type;

            public UnityValueProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

            public void SetValue(object target, object value) { inner.SetValue(target, value); }

            public object GetValue(object target)
            {
                var v = inner.GetValue(target);
                if (v != null) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (typeof(IList).IsAssignableFrom(type)) return Activator.CreateInstance(type);
                // A null nested class is written as {} with no fields here, while Unity writes a
                // fresh instance with each of its fields at default values.
                return empty;
            }
        }
    }
}
