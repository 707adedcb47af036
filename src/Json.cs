using System.Collections.Generic;

namespace GALMETOR.MiniJSON {
    /// <summary>
    /// JSON text to and from dictionaries, lists, strings, numbers and booleans.
    /// </summary>
    public static class Json {
        /// <summary>
        /// A Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.
        /// </summary>
        public static object Deserialize(string json) {
            return null;
        }

        public static string Serialize(object obj) {
            return null;
        }
    }
}
