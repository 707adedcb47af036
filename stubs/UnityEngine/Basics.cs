// Stand-in for Unity's Debug, Application, Time, Input, Screen, SystemInfo and the script
// attributes. Debug output goes to standard output; time is advanced only by the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        [ThreadStatic] static bool inCallback;
        static readonly object outLock = new object();

        public static void Log(object message) { Write(LogType.Log, message, null); }
        /// <summary>
        /// The context is ignored here; Unity uses it to link the message to that object in the
        /// Editor's Console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace == null ? null : string.Join("\n", exception.StackTrace.Split('\n').Where(l => !l.Contains("System.Reflection.")).Select(l => l.TrimEnd()));
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, stack);
        }

        static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            lock (outLock)
            {
                Console.Out.WriteLine(prefix + text);
                if (type == LogType.Exception && stack != null) Console.Out.WriteLine(stack);
                Console.Out.Flush();
            }
            if (inCallback) return;
            inCallback = true;
            try { Application.RaiseLog(text, stack ?? "", type); }
            catch (Exception e) { Console.Out.WriteLine("[Exception] in log callback: " + e.Message); }
            finally { inCallback = false; }
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) { logMessageReceived?.Invoke(c, s, t); }

        public static string dataPath { get; internal set; } = ".";
        public static string persistentDataPath { get; internal set; } = ".";
        /// <summary>
        /// Always true here; Unity gives false for code run in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>The device's platform: this stand-in's setting STANDIN_PLATFORM (a RuntimePlatform name), default Android.</summary>
        public static RuntimePlatform platform { get { return Enum.TryParse(Environment.GetEnvironmentVariable("STANDIN_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android; } }
        /// <summary>The device language; the host can set another.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Never read here, as Engine.Step always moves 0.02 s a frame; Unity uses it to cap the
        /// frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }

        public static void Quit()
        {
            // Only logs and sets QuitRequested here; Unity closes the player, and ignores the call
            // in the Editor.
            Debug.Log("Application.Quit");
            StandIn.Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only logs here; Unity opens the URL with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly object gate = new object();

        /// <summary>
        /// Settable here; Unity's mousePosition is read-only and follows the mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>The host's key press: GetKeyDown answers true for the next frame.</summary>
        public static void PressKey(KeyCode key) { lock (gate) queued.Add(key); }
        internal static void BeginFrame()
        {
            lock (gate) { down.Clear(); down.UnionWith(queued); queued.Clear(); }
        }
        internal static void EndFrame() { down.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here; Unity's Screen.width and height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine's device; the host can set another.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
