// Stand-in for Unity's JsonUtility: reflection over Unity-serializable fields, read and written with System.Text.Json.Nodes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] flags are exactly what Unity's serializer reads.

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10; // Unity's serialization depth limit for nested classes.

        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true, IndentSize = 4 };
        static readonly JsonDocumentOptions parseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return WriteObject(obj, obj.GetType(), 0).ToJsonString(prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return null;
            if (IsUnityObject(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Create(type);
            ReadObject(Parse(json), obj, type, 0);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            ReadObject(Parse(json), objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        // ---- type rules ----

        static bool IsUnityObject(Type t) => typeof(Object).IsAssignableFrom(t);

        static bool IsSystemType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || asm.StartsWith("System", StringComparison.Ordinal) || asm == "netstandard" || asm == "mscorlib";
        }

        static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsLeaf(Type t) => t == typeof(string) || t.IsEnum || (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr));

        static bool IsComposite(Type t)
            => (t.IsClass || (t.IsValueType && !t.IsPrimitive && !t.IsEnum)) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
               && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
               && !IsUnityObject(t) && !IsSystemType(t);

        static Type ElementType(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : IsListType(t) ? t.GetGenericArguments()[0] : null;

        static bool IsSupported(Type t)
        {
            if (IsLeaf(t) || IsComposite(t)) return true;
            Type e = ElementType(t);
            return e != null && ElementType(e) == null && (IsLeaf(e) || IsComposite(e));
        }

        // Serialized fields, base class fields first, stopping at the engine classes (UnityEngine.Object, MonoBehaviour, ScriptableObject...).
        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType) && !IsEngineType(c); c = c.BaseType)
                chain.Insert(0, c);
            var result = new List<FieldInfo>();
            foreach (Type c in chain)
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSupported(f.FieldType)) continue;
                    result.Add(f);
                }
            return result.ToArray();
        });

        static bool IsEngineType(Type t)
            => IsUnityObject(t) && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- writing ----

        static JsonObject WriteObject(object obj, Type type, int depth)
        {
            var jo = new JsonObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (depth >= MaxDepth && IsComposite(f.FieldType) && !f.FieldType.IsValueType) continue;
                jo[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            }
            return jo;
        }

        static JsonNode WriteValue(object value, Type t, int depth)
        {
            if (t == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (t == typeof(bool)) return JsonValue.Create((bool)value);
            if (t == typeof(float)) return WriteFloat(((float)value).ToString("R", CultureInfo.InvariantCulture), float.IsFinite((float)value));
            if (t == typeof(double)) return WriteFloat(((double)value).ToString("R", CultureInfo.InvariantCulture), double.IsFinite((double)value));
            if (t == typeof(ulong)) return JsonValue.Create((ulong)value);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            Type e = ElementType(t);
            if (e != null)
            {
                var ja = new JsonArray();
                if (value != null)
                    foreach (object item in (IList)value) ja.Add(WriteValue(item, e, depth));
                return ja;
            }
            return WriteObject(value ?? Create(t), t, depth);
        }

        // Unity writes whole floats with a decimal point ("1.0"); non-finite values go out as strings.
        static JsonNode WriteFloat(string s, bool finite)
        {
            if (!finite) return JsonValue.Create(s == "∞" ? "Infinity" : s == "-∞" ? "-Infinity" : s);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
            using (var doc = JsonDocument.Parse(s)) return JsonValue.Create(doc.RootElement.Clone());
        }

        // ---- reading ----

        static JsonObject Parse(string json)
        {
            JsonNode root;
            try
            {
                root = JsonNode.Parse(json, null, parseOptions);
                if (root is JsonObject o) { _ = o.Count; return o; }
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            throw new ArgumentException("JSON must represent an object type.");
        }

        static void ReadObject(JsonObject jo, object target, Type type, int depth)
        {
            foreach (FieldInfo f in Fields(type))
            {
                if (!jo.TryGetPropertyValue(f.Name, out JsonNode node) || node == null) continue;
                if (TryRead(node, f.FieldType, f.GetValue(target), depth + 1, out object value)) f.SetValue(target, value);
            }
        }

        static bool TryRead(JsonNode node, Type t, object existing, int depth, out object result)
        {
            result = null;
            try
            {
                if (t == typeof(string))
                {
                    if (node.GetValueKind() != JsonValueKind.String) return false;
                    result = node.GetValue<string>();
                    return true;
                }
                if (t == typeof(bool))
                {
                    JsonValueKind k = node.GetValueKind();
                    if (k != JsonValueKind.True && k != JsonValueKind.False) return false;
                    result = k == JsonValueKind.True;
                    return true;
                }
                if (t.IsEnum)
                {
                    if (node.GetValueKind() == JsonValueKind.String)
                    {
                        if (!Enum.TryParse(t, node.GetValue<string>(), out object parsed)) return false;
                        result = parsed;
                        return true;
                    }
                    if (!TryInteger(node, Enum.GetUnderlyingType(t), out object raw)) return false;
                    result = Enum.ToObject(t, raw);
                    return true;
                }
                if (t == typeof(float) || t == typeof(double))
                {
                    if (!TryDouble(node, out double d)) return false;
                    result = t == typeof(float) ? (object)(float)d : d;
                    return true;
                }
                if (t.IsPrimitive) return TryInteger(node, t, out result);

                Type e = ElementType(t);
                if (e != null)
                {
                    if (!(node is JsonArray ja)) return false;
                    var old = existing as IList;
                    IList list = t.IsArray ? Array.CreateInstance(e, ja.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < ja.Count; i++)
                    {
                        object prev = old != null && i < old.Count ? old[i] : null;
                        object item = ja[i] != null && TryRead(ja[i], e, prev, depth, out object v) ? v : (prev ?? (e.IsValueType || IsComposite(e) ? Create(e) : e == typeof(string) ? "" : null));
                        if (t.IsArray) list[i] = item; else list.Add(item);
                    }
                    result = list;
                    return true;
                }

                if (!(node is JsonObject jo) || depth > MaxDepth) return false;
                object obj = existing ?? Create(t); // boxed copy for structs
                ReadObject(jo, obj, t, depth);
                result = obj;
                return true;
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is OverflowException)
            {
                return false;
            }
        }

        static bool TryNumberText(JsonNode node, out string text)
        {
            text = null;
            if (node.GetValueKind() != JsonValueKind.Number) return false;
            text = node.ToJsonString();
            return true;
        }

        static bool TryDouble(JsonNode node, out double d)
        {
            d = 0;
            if (node.GetValueKind() == JsonValueKind.String)
            {
                string s = node.GetValue<string>();
                if (s == "Infinity") { d = double.PositiveInfinity; return true; }
                if (s == "-Infinity") { d = double.NegativeInfinity; return true; }
                if (s == "NaN") { d = double.NaN; return true; }
                return false;
            }
            return TryNumberText(node, out string text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        static bool TryInteger(JsonNode node, Type t, out object result)
        {
            result = null;
            if (!TryNumberText(node, out string text)) return false;
            if (t == typeof(ulong) && ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong u)) { result = u; return true; }
            if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
            {
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
                l = (long)d;
            }
            result = t == typeof(char) ? (object)(char)l : Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
