/*
 * This is a small JSON reader and writer. Deserialize runs a recursive-descent Parser over one
 * string with a moving index and requires the whole text to be one value. Every format error
 * surfaces as a null result. Serialize walks objects recursively by runtime type into a
 * StringBuilder. The results of Deserialize, as returned, serialize back to the same JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GALMETOR.MiniJSON {
    /// <summary>
    /// JSON text to and from dictionaries, lists, strings, numbers and booleans.
    /// </summary>
    public static class Json {
        /// <summary>
        /// A Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null
        /// (null too when the text is not JSON).
        /// </summary>
        public static object Deserialize(string json) {
            if (json == null) {
                return null;
            }
            try {
                Parser parser = new Parser(json);
                object value = parser.ParseValue();
                // Only white space may follow the value; "1 2" or "{}x" gives null.
                return parser.AtEnd() ? value : null;
            } catch (FormatException) {
                return null;
            }
        }

        public static string Serialize(object obj) {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        class Parser {
            readonly string json;
            /// <summary>
            /// This is the position of the next unread character; every reader advances it past
            /// what it has consumed.
            /// </summary>
            int index;

            public Parser(string json) {
                this.json = json;
            }

            public bool AtEnd() {
                SkipSpace();
                return index == json.Length;
            }

            void SkipSpace() {
                while (index < json.Length && char.IsWhiteSpace(json[index])) {
                    index++;
                }
            }

            /// <summary>
            /// The next character (after white space when skipSpace), taken.
            /// </summary>
            char Next(bool skipSpace = true) {
                if (skipSpace) {
                    SkipSpace();
                }
                if (index >= json.Length) {
                    throw new FormatException("unexpected end");
                }
                return json[index++];
            }

            /// <summary>
            /// Next has already consumed the first letter, so the comparison starts one position
            /// back. After "true" matches, the index moves 3 more. A misspelled or cut-off word
            /// throws.
            /// </summary>
            void Expect(string word) {
                if (string.CompareOrdinal(json, index - 1, word, 0, word.Length) != 0) {
                    throw new FormatException("expected " + word);
                }
                index += word.Length - 1;
            }

            public object ParseValue() {
                char c = Next();
                switch (c) {
                    case '{':
                        Dictionary<string, object> table = new Dictionary<string, object>();
                        SkipSpace();
                        // An empty object is checked first because the loop below requires a name.
                        if (index < json.Length && json[index] == '}') {
                            index++;
                            return table;
                        }
                        do {
                            // Names must be quoted strings; a bare name throws.
                            if (Next() != '"') {
                                throw new FormatException("expected a name");
                            }
                            string name = ParseString();
                            if (Next() != ':') {
                                throw new FormatException("expected :");
                            }
                            // A duplicate name keeps its last value.
                            table[name] = ParseValue();
                        } while ((c = Next()) == ',');
                        if (c != '}') {
                            throw new FormatException("expected }");
                        }
                        return table;
                    case '[':
                        List<object> array = new List<object>();
                        SkipSpace();
                        if (index < json.Length && json[index] == ']') {
                            index++;
                            return array;
                        }
                        do {
                            array.Add(ParseValue());
                        } while ((c = Next()) == ',');
                        if (c != ']') {
                            throw new FormatException("expected ]");
                        }
                        return array;
                    case '"': return ParseString();
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                    // Any other first character is taken as the start of a number; ParseNumber
                    // steps back to include it.
                    default: return ParseNumber();
                }
            }

            string ParseString() {
                StringBuilder builder = new StringBuilder();
                char c;
                // Next(false) keeps white space inside strings; an unclosed string throws at the
                // end of the text.
                while ((c = Next(false)) != '"') {
                    if (c == '\\') {
                        c = Next(false);
                        if (c == 'u') {
                            if (index + 4 > json.Length) {
                                throw new FormatException("bad \\u");
                            }
                            // Exactly four hex digits are read. A surrogate pair arrives as two
                            // escapes, and its halves are appended one after the other.
                            c = (char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber);
                            index += 4;
                        } else {
                            int k = "bfnrt".IndexOf(c);
                            // b, f, n, r and t map to their control characters, and any other
                            // escaped character stays as itself, for example \q becomes q.
                            c = k < 0 ? c : "\b\f\n\r\t"[k];     // \" \\ \/ stay as they are
                        }
                    }
                    builder.Append(c);
                }
                return builder.ToString();
            }

            object ParseNumber() {
                // Stepping back re-reads the first character, which Next has already consumed.
                int start = --index;
                // This takes the longest run of number characters without checking their order;
                // the parses below validate it. "1-2" fails both parses and throws. A character
                // that cannot start a number gives empty text, which also throws.
                while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0) {
                    index++;
                }
                string text = json.Substring(start, index - start);
                long integer;
                double number;
                // Text without '.', 'e' or 'E' becomes a long, so "42" gives 42L and "1e3" gives
                // 1000.0. An integer too large for a long, such as 9223372036854775808, falls
                // through and becomes a double.
                if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer)) {
                    return integer;
                }
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                    return number;
                }
                throw new FormatException("bad value at " + start);
            }
        }

        /// <summary>
        /// Strings are tested before IEnumerable because a string is enumerable as characters.
        /// Dictionaries are tested before IEnumerable because a dictionary is enumerable as
        /// entries. A char is written as a one-letter string.
        /// </summary>
        static void WriteValue(StringBuilder builder, object value) {
            if (value == null) {
                builder.Append("null");
            } else if (value is string || value is char) {
                WriteString(builder, value.ToString());
            } else if (value is bool) {
                builder.Append((bool)value ? "true" : "false");
            } else if (value is IDictionary) {
                // The first pass writes "{", and later passes write ","; if the loop never runs,
                // "{}" is written instead.
                string separator = "{";
                foreach (DictionaryEntry entry in (IDictionary)value) {
                    builder.Append(separator);
                    separator = ",";
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    WriteValue(builder, entry.Value);
                }
                builder.Append(separator == "{" ? "{}" : "}");
            } else if (value is IEnumerable) {
                string separator = "[";
                foreach (object item in (IEnumerable)value) {
                    builder.Append(separator);
                    separator = ",";
                    WriteValue(builder, item);
                }
                builder.Append(separator == "[" ? "[]" : "]");
            } else if (value is float) {
                // Numbers use round-trip format and the invariant culture, so 0.1f is written as
                // 0.1 with a dot in every locale.
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is double || value is decimal) {
                builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is Enum) {
                builder.Append(Convert.ToInt64(value));
            } else if (value is IConvertible) {
                // Other convertible values such as int and long are written unquoted as invariant
                // text, for example 5.
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            } else {
                // Anything else is written as the string its ToString returns.
                WriteString(builder, value.ToString());
            }
        }

        static void WriteString(StringBuilder builder, string text) {
            builder.Append('"');
            foreach (char c in text) {
                int k = "\"\\\n\r\t".IndexOf(c);
                if (k >= 0) {
                    builder.Append('\\').Append("\"\\nrt"[k]);
                } else if (c < ' ') {
                    builder.Append("\\u").Append(((int)c).ToString("x4"));
                } else {
                    builder.Append(c);
                }
            }
            builder.Append('"');
        }
    }
}
