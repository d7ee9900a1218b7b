// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON): only Serialize, for flat dictionaries of strings,
// numbers and booleans; the stand-in FB.Canvas.Pay uses it to write its small JSON answer.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object value)
        {
            if (value == null) { sb.Append("null"); return; }
            if (value is string s)
            {
                sb.Append('"');
                foreach (var c in s)
                {
                    if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                    else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                }
                sb.Append('"');
                return;
            }
            if (value is bool b) { sb.Append(b ? "true" : "false"); return; }
            if (value is IDictionary<string, object> dict)
            {
                sb.Append('{');
                var first = true;
                foreach (var pair in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, pair.Key);
                    sb.Append(':');
                    Write(sb, pair.Value);
                }
                sb.Append('}');
                return;
            }
            // Lists and other dictionary types fall through to Convert.ToString and so come out as
            // their type name, whereas MiniJSON writes lists as JSON arrays.
            sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
