// Stand-in for SingleSDK's entry point (SingleSDKForUnity.SingleSDKOpenApi): starting the SDK,
// logging in (the answer comes through CallBackUnity on a later frame), analytics events and the
// Bugly crash reports. Analytics and reports are written as one log line each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace SingleSDKForUnity
{
    public enum SingleLogPolicy { Release, Debug }

    public class SingleSDKOpenApi
    {
        static SingleSDKOpenApi instance;
        public static SingleSDKOpenApi getInstance()
        {
            if (instance == null) instance = new SingleSDKOpenApi();
            return instance;
        }

        string gameId;

        // Bugly's settings.
        bool buglyDebugMode;
        string buglyAppId;
        string buglyUserId;
        string buglyChannel;
        string buglyVersion;
        LogSeverity autoReportLevel = LogSeverity.LogException;
        Action<string, string, LogType> logCallback;
        bool exceptionHandlerOn;

        static void Write(string line) { Debug.Log("[SingleSDK] " + line); }

        public void StartWithGameId(string gameId)
        {
            this.gameId = gameId;
            Write("StartWithGameId " + gameId);
        }

        public void EnterGame()
        {
            Write(gameId != null ? "EnterGame" : "EnterGame refused: SDK not started");
        }

        /// <summary>The SDK's own account: the uid is this stand-in's setting STANDIN_SINGLESDK_UID.</summary>
        public void Login()
        {
            Write("Login");
            Engine.RunLater(() =>
            {
                if (gameId == null)
                {
                    CallBackUnity.getInstance().RaiseExecption(-1, "SingleSDK login before StartWithGameId");
                    return;
                }
                string uid = Environment.GetEnvironmentVariable("STANDIN_SINGLESDK_UID") ?? "100001";
                CallBackUnity.getInstance().RaiseLogin(1, uid);
            });
        }

        public void SetLogPolicy(SingleLogPolicy policy)
        {
            Write("SetLogPolicy " + policy);
        }

        /// <summary>Sends one analytics event: its parameters are copied when it is sent.</summary>
        public void LogEvent(Dictionary<string, string> parameters)
        {
            if (gameId == null)
            {
                Write("LogEvent dropped: SDK not started");
                return;
            }
            Write("LogEvent " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
        }

        /// <summary>The cross-promotion page: nothing to show here, so it is only logged.</summary>
        public void ShowAdPage()
        {
            Write("ShowAdPage");
        }

        //---------------------------------------- Bugly ----------------------------------------

        public void BuglyConfigDebugMode(bool enable)
        {
            buglyDebugMode = enable;
        }

        public void BuglyConfigDefault(string channel, string version, string user, long delay)
        {
            buglyChannel = channel;
            buglyVersion = version ?? Application.version;
            if (user != null) buglyUserId = user;
        }

        public void BuglyConfigAutoReportLogLevel(LogSeverity level)
        {
            autoReportLevel = level;
        }

        /// <summary>The callback gets the logs Bugly captures: those at or above the auto report level.</summary>
        public void BuglyRegisterLogCallback(Action<string, string, LogType> callback)
        {
            logCallback = callback;
        }

        public void BuglyInit(string appId)
        {
            buglyAppId = appId;
            if (buglyDebugMode) Write("BuglyInit " + appId + " version " + buglyVersion + (buglyChannel != null ? " channel " + buglyChannel : ""));
        }

        public void BuglySetUserId(string userId)
        {
            buglyUserId = userId;
        }

        /// <summary>
        /// Captures the game's logs from here on. Capturing reports nothing by itself (the game
        /// reports what it wants), so one game error gives one report.
        /// </summary>
        public void BuglyEnableExceptionHandler()
        {
            if (exceptionHandlerOn) return;
            exceptionHandlerOn = true;
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (buglyAppId == null || Severity(type) < autoReportLevel) return;
            if (logCallback != null) logCallback(condition, stackTrace, type);
            if (type == LogType.Exception && BuglyAgent.getInstance().autoQuit) Application.Quit();
        }

        static LogSeverity Severity(LogType type)
        {
            switch (type)
            {
                case LogType.Exception: return LogSeverity.LogException;
                case LogType.Error: return LogSeverity.LogError;
                case LogType.Assert: return LogSeverity.LogAssert;
                case LogType.Warning: return LogSeverity.LogWarning;
                default: return LogSeverity.LogInfo;
            }
        }

        public void BuglyReportException(Exception e, string message)
        {
            Report(e.GetType().Name, (message ?? "") + " " + e.Message, e.StackTrace);
        }

        public void BuglyReportException(string name, string message, string stackTrace)
        {
            Report(name, message, stackTrace);
        }

        // One line a report, logged as LogType.Log so that the game's log handler does not
        // report the report again.
        void Report(string name, string message, string stackTrace)
        {
            if (buglyAppId == null)
            {
                Write("BuglyReportException dropped: Bugly not initialised");
                return;
            }
            int frames = string.IsNullOrEmpty(stackTrace) ? 0 : stackTrace.Split('\n').Count(l => l.Trim().Length > 0);
            Write("BuglyReportException app=" + buglyAppId + " user=" + buglyUserId + " name=" + name
                + " message=" + (message ?? "").Replace("\r", " ").Replace("\n", " ") + " stack=" + frames + " lines");
        }
    }
}
