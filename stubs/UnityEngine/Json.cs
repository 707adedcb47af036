// Stand-in for Unity's JsonUtility with Unity's rules: public and [SerializeField] fields of
// [Serializable] classes, nested lists and arrays, Vector2/Vector3/Color as objects, enums as
// numbers, no dictionaries and no properties; null strings and lists are written empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        /// <summary>
        /// The prettyPrint argument is ignored, so the output is always compact, unlike Unity,
        /// which indents the JSON when it is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            JsonValue.WriteObject(sb, obj, obj.GetType(), 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                object result = Cloner.New(type);
                JsonValue.Fill(result, doc.RootElement, null);
                return result;
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Reads and writes serialized values; the prefab loader uses it with its own reference resolver.</summary>
    internal static class JsonValue
    {
        internal delegate object Resolver(JsonElement value, Type fieldType);

        internal static void Fill(object target, JsonElement obj, Resolver resolver)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            bool component = target is Component;
            foreach (var f in Cloner.SerializedFields(target.GetType(), component))
            {
                if (obj.TryGetProperty(f.Name, out var v)) f.SetValue(target, Read(v, f.FieldType, resolver, f.GetValue(target)));
            }
        }

        internal static object Read(JsonElement v, Type t, Resolver resolver, object existing = null)
        {
            if (typeof(Object).IsAssignableFrom(t)) return resolver == null ? null : resolver(v, t);
            if (resolver != null && typeof(Events.UnityEventBase).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.Array)
                return resolver(v, t);
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
                return Enum.ToObject(t, v.GetInt64());
            }
            if (t.IsPrimitive)
            {
                double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
                return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                if (v.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
                var arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (var e in v.EnumerateArray()) arr.SetValue(Read(e, et, resolver), i++);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                if (v.ValueKind == JsonValueKind.Array) foreach (var e in v.EnumerateArray()) list.Add(Read(e, et, resolver));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Array && t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                // Prefab shorthand: [x, y, z] for vectors, [r, g, b, a] for colours.
                object s = Activator.CreateInstance(t);
                var fields = t.GetFields();
                int i = 0;
                foreach (var e in v.EnumerateArray()) if (i < fields.Length) fields[i].SetValue(s, Convert.ChangeType(e.GetDouble(), fields[i++].FieldType, CultureInfo.InvariantCulture));
                return s;
            }
            if (v.ValueKind != JsonValueKind.Object) return existing;
            object o = existing ?? Cloner.New(t);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                foreach (var f in t.GetFields())
                    if (v.TryGetProperty(f.Name, out var fv)) f.SetValue(o, Read(fv, f.FieldType, resolver));
                return o;
            }
            Fill(o, v, resolver);
            return o;
        }

        internal static void WriteObject(StringBuilder sb, object obj, Type t, int depth)
        {
            sb.Append('{');
            bool first = true;
            IEnumerable<System.Reflection.FieldInfo> fields;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) fields = t.GetFields();
            else fields = Cloner.SerializedFields(t, obj is Component);
            foreach (var f in fields)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                if (v != null)
                {
                    bool first = true;
                    foreach (var e in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, e, et, depth + 1);
                    }
                }
                sb.Append(']');
                return;
            }
            if (depth > 10) { sb.Append("{}"); return; }
            WriteObject(sb, v ?? Cloner.New(t), t, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
