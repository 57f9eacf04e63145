// Stand-in for Unity's JsonUtility (UnityEngine.dll): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // Fills the serialized fields (public or [SerializeField]) of T whose names match the JSON keys
    // exactly: int, float, bool and string values, [Serializable] classes, arrays and List<>s of
    // them. Other fields keep their initial values.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                object obj = Activator.CreateInstance(typeof(T), true);
                Fill(obj, doc.RootElement);
                return (T)obj;
            }
        }

        static void Fill(object obj, JsonElement json)
        {
            // Private [SerializeField] fields declared in base classes are not returned by this
            // lookup, so they keep their values, though Unity fills them.
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!Object.Serialized(f) || !json.TryGetProperty(f.Name, out JsonElement v)) continue;
                if (Read(v, f.FieldType, out object value)) f.SetValue(obj, value);
            }
        }

        static bool Read(JsonElement v, Type type, out object value)
        {
            value = null;
            switch (v.ValueKind)
            {
                case JsonValueKind.Number when type == typeof(int):
                    value = v.TryGetInt32(out int i) ? i : (int)v.GetDouble();
                    return true;
                case JsonValueKind.Number when type == typeof(float):
                    value = (float)v.GetDouble();
                    return true;
                case JsonValueKind.True when type == typeof(bool):
                case JsonValueKind.False when type == typeof(bool):
                    value = v.GetBoolean();
                    return true;
                case JsonValueKind.String when type == typeof(string):
                    value = v.GetString();
                    return true;
                case JsonValueKind.Object when Object.IsSerializableClass(type):
                    value = Activator.CreateInstance(type, true);
                    Fill(value, v);
                    return true;
                case JsonValueKind.Array when type.IsArray || Object.IsList(type):
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JsonElement e in v.EnumerateArray())
                        list.Add(Read(e, element, out object item) ? item : Default(element));
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, list.Count);
                        list.CopyTo(array, 0);
                        value = array;
                    }
                    else value = list;
                    return true;
                // Enums, long, double and structs such as Vector3 land here and leave the field as
                // it was, though Unity's JsonUtility reads them.
                default:
                    return false;
            }
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
    }
}
