// Stand-in for ShareSDK's MiniJSON (cn.sharesdk.unity3d.MiniJSON): writes a Hashtable, with its
// nested tables, lists, strings, numbers and booleans, as JSON text.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace cn.sharesdk.unity3d
{
    public static class MiniJSON
    {
        public static string jsonEncode(Hashtable json)
        {
            var sb = new StringBuilder();
            Write(json, sb);
            return sb.ToString();
        }

        static void Write(object value, StringBuilder sb)
        {
            if (value == null) sb.Append("null");
            else if (value is string s) WriteString(s, sb);
            else if (value is bool b) sb.Append(b ? "true" : "false");
            else if (value is IDictionary d)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in d)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(e.Key.ToString(), sb);
                    sb.Append(':');
                    Write(e.Value, sb);
                }
                sb.Append('}');
            }
            else if (value is IList list)
            {
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    Write(list[i], sb);
                }
                sb.Append(']');
            }
            else if (value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal)
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else WriteString(value.ToString(), sb);
        }

        static void WriteString(string s, StringBuilder sb)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
