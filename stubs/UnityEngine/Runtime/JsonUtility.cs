// Stand-in for UnityEngine.JsonUtility (Unity can't be had here): System.Text.Json writes and reads, with Unity's
// serializer rules: public or [SerializeField] fields (not properties), nested [Serializable] types, arrays and
// List<T>, enums as numbers, no null (a null string, list or object is written empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options)) WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // An Object-derived type such as a MonoBehaviour or ScriptableObject is still built
            // here by NewInstance and filled like any other class, unlike Unity, whose FromJson
            // throws an ArgumentException for types derived from UnityEngine.Object and leaves
            // them to FromJsonOverwrite.
            var obj = NewInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc) ReadObject(doc.RootElement, objectToOverwrite);
        }

        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields;
            lock (s_Fields) if (s_Fields.TryGetValue(type, out fields)) return fields;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            fields = new List<FieldInfo>();
            foreach (var t in chain)
            {
                // The engine's own classes (MonoBehaviour, ScriptableObject, ...) hold nothing serialized.
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && IsSerializable(f.FieldType, true)) fields.Add(f);
                }
            }
            lock (s_Fields) s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsPrimitive) return type != typeof(IntPtr) && type != typeof(UIntPtr);
            if (type == typeof(string) || type.IsEnum) return true;
            if (type.IsArray) return allowCollection && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
            if (type.IsGenericType)
                return allowCollection && type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0], false);
            // Fields whose type is a UnityEngine.Object are left out of both writing and reading
            // in this stub, unlike Unity's JsonUtility, which writes such a reference as an object
            // holding its instanceID.
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Assembly == typeof(Object).Assembly);
        }

        static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return FormatterServices.GetUninitializedObject(type);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnBeforeSerialize();
            writer.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                if (depth >= MaxDepth && !f.FieldType.IsPrimitive && f.FieldType != typeof(string) && !f.FieldType.IsEnum) continue;
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type.IsEnum || type == typeof(char)) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type == typeof(float)) writer.WriteNumberValue((float)value);
            else if (type == typeof(double)) writer.WriteNumberValue((double)value);
            else if (type == typeof(ulong)) writer.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsArray || type.IsGenericType)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null) foreach (var item in (IEnumerable)value) WriteValue(writer, item, element, depth);
                writer.WriteEndArray();
            }
            else WriteObject(writer, value ?? NewInstance(type), depth);
        }

        static void ReadObject(JsonElement json, object obj)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(obj.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value)) f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
            }
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        static object ReadValue(JsonElement json, Type type, object existing)
        {
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : "";
            if (type == typeof(bool)) return json.ValueKind == JsonValueKind.True;
            if (type.IsPrimitive || type.IsEnum)
            {
                if (json.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(type);
                string raw = json.GetRawText();
                if (type == typeof(float) || type == typeof(double))
                    return Convert.ChangeType(double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture), type);
                var number = decimal.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (type.IsEnum) return Enum.ToObject(type, (long)number);
                if (type == typeof(char)) return (char)number;
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || type.IsGenericType)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (json.ValueKind == JsonValueKind.Array)
                    foreach (var item in json.EnumerateArray()) items.Add(ReadValue(item, element, null));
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
            var obj = existing ?? NewInstance(type);
            ReadObject(json, obj);
            return obj;
        }
    }
}
