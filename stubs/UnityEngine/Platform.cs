// Stand-in for Unity's PlayerPrefs (kept in a file under persistentDataPath), the Social API with
// a local player, the Android Java bridge (calls are logged; stand-ins of Java plug-ins register
// their classes), and the SceneManagement and Analytics namespaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!System.IO.File.Exists(File)) return;
            using (var doc = JsonDocument.Parse(System.IO.File.ReadAllText(File)))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                    else if (p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains('.')) values[p.Name] = i;
                    else values[p.Name] = (float)p.Value.GetDouble();
                }
        }

        public static void Save()
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }

    public static class Social
    {
        /// <summary>The platform that signs the player in; a plug-in's Activate replaces it.</summary>
        public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Stand-ins of Java plug-ins answer calls to their class: (object, method, args) -> result.</summary>
        static readonly Dictionary<string, Func<AndroidJavaObject, string, object[], object>> classes = new Dictionary<string, Func<AndroidJavaObject, string, object[], object>>();
        public static void RegisterClass(string className, Func<AndroidJavaObject, string, object[], object> handler) { classes[className] = handler; }

        public string ClassName { get; }
        public object[] Arguments { get; }

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; Arguments = args; }

        object Dispatch(string method, object[] args)
        {
            Debug.Log("[Android] " + ClassName + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
            // A class with no registered handler answers null, so GetStatic gives the type's
            // default, where Unity throws for a Java class it cannot find.
            return classes.TryGetValue(ClassName, out var h) ? h(this, method, args) : null;
        }

        public void Call(string methodName, params object[] args) { Dispatch(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Cast<FieldType>(Dispatch("get_" + fieldName, null)); }
        static T Cast<T>(object o) { return o is T t ? t : default(T); }
        public override string ToString() { return ClassName; }
        /// <summary>
        /// Nothing is released here, where Unity frees the underlying Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    /// <summary>
    /// The platform's local player: its id and name are this stand-in's settings
    /// (STANDIN_LOCAL_USER_ID and STANDIN_LOCAL_USER_NAME); signing in succeeds on a later frame.
    /// </summary>
    public class LocalSocialPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }

        class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "";
            public string userName { get; private set; } = "";
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                Engine.RunLater(() =>
                {
                    id = Environment.GetEnvironmentVariable("STANDIN_LOCAL_USER_ID") ?? "1001";
                    userName = Environment.GetEnvironmentVariable("STANDIN_LOCAL_USER_NAME") ?? "LocalPlayer";
                    authenticated = true;
                    callback?.Invoke(true);
                });
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This has no members, unlike Unity's SceneManager, which loads and queries scenes.
    /// </summary>
    public static class SceneManager { }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// This has no members, unlike Unity's Analytics class, which sends events.
    /// </summary>
    public static class Analytics { }
}
