// Stand-in for the Bugly agent that SingleSDK wraps (BuglyAgent, LogSeverity).
namespace SingleSDKForUnity
{
    public enum LogSeverity { Log, LogDebug, LogInfo, LogWarning, LogAssert, LogError, LogException }

    public class BuglyAgent
    {
        static BuglyAgent instance;
        public static BuglyAgent getInstance()
        {
            if (instance == null) instance = new BuglyAgent();
            return instance;
        }

        internal bool autoQuit;

        /// <summary>When true, an exception that Bugly captures quits the app.</summary>
        public void ConfigAutoQuitApplication(bool autoQuit)
        {
            this.autoQuit = autoQuit;
        }
    }
}
