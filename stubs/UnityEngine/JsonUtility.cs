// Stand-in for the Unity engine (not Unity's code): JsonUtility with Unity's rules, built on Newtonsoft.Json's token model.
// Public instance fields only; nested classes need [Serializable]; lists and arrays of them, but no nested collections
// or dictionaries; null strings, lists and objects are written as empty ones; the top-level type needs no constructor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            return WriteObject(obj, 0).ToString(Formatting.None);
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            JObject jo;
            try
            {
                jo = JObject.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            var obj = New(type);
            Populate(obj, jo, 0);
            return obj;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Private fields marked [SerializeField] are left out in this stub, unlike Unity,
            // which serializes them along with public fields.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && Supported(f.FieldType, true));
        }

        private static bool Supported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            var element = Element(t);
            if (element != null) return allowCollection && Supported(element, false);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static Type Element(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static object New(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static JObject WriteObject(object obj, int depth)
        {
            var jo = new JObject();
            if (depth > MaxDepth) return jo;
            foreach (var f in Fields(obj.GetType())) jo[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            return jo;
        }

        private static JToken WriteValue(object value, Type type, int depth)
        {
            if (type == typeof(string)) return new JValue((string)value ?? string.Empty);
            if (type.IsEnum) return new JValue(Convert.ToInt64(value));
            if (type.IsPrimitive) return new JValue(value);
            var element = Element(type);
            if (element != null)
            {
                var ja = new JArray();
                if (value != null)
                {
                    foreach (var item in (IEnumerable)value) ja.Add(WriteValue(item, element, depth));
                }
                return ja;
            }
            return WriteObject(value ?? New(type), depth);
        }

        private static void Populate(object obj, JObject jo, int depth)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                JToken token;
                if (jo.TryGetValue(f.Name, out token)) f.SetValue(obj, ReadValue(token, f.FieldType, depth + 1));
            }
        }

        private static object ReadValue(JToken token, Type type, int depth)
        {
            if (type == typeof(string)) return token.Type == JTokenType.Null ? string.Empty : token.ToString();
            if (type.IsEnum) return Enum.ToObject(type, token.Value<long>());
            if (type.IsPrimitive) return token.ToObject(type);
            var element = Element(type);
            if (element != null)
            {
                var items = (token as JArray ?? new JArray()).Select(t => ReadValue(t, element, depth)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            var obj = New(type);
            if (token is JObject child && depth <= MaxDepth) Populate(obj, child, depth);
            return obj;
        }
    }
}
