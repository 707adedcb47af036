/*
 * Sets up crash and error reporting through the SingleSDKOpenApi Bugly wrapper. Init applies the
 * configuration, initializes with the app ID, tags reports with the device identifier and hooks
 * Unity's log stream. The two BuglyReportException overloads pass either a caught exception, or a
 * name, message and stack trace, straight to the SDK.
 */
using UnityEngine;
using GALMETOR;
using SingleSDKForUnity;

public class BuglySDK
{

    static string BuglyAppID = "YOUR_BUGLY_APP_ID";

    public static void Init()
    {
        //开启SDK调试功能
        SingleSDKOpenApi.getInstance().BuglyConfigDebugMode(true);

        //设置默认app版本号，可选
        SingleSDKOpenApi.getInstance().BuglyConfigDefault(null, null, null, 0);

        //设置自动采集上报log的级别，采集大于等于该级别的log，默认不采集log
        SingleSDKOpenApi.getInstance().BuglyConfigAutoReportLogLevel(LogSeverity.LogError);

        //如需在崩溃时自动退出Unity进程(避免游戏出现异常效果)，请设置为true，SDK会自动完成剩余工作。
        BuglyAgent.getInstance().ConfigAutoQuitApplication(false);

        //接收Log回调委托
        SingleSDKOpenApi.getInstance().BuglyRegisterLogCallback(delegate (string condition, string stackTrace, LogType type)
        {

            Debug.Log("Bugly LogCallback condition:" + condition);
            Debug.Log("Bugly LogCallback stackTrace:" + stackTrace);
            Debug.Log("Bugly LogCallback type:" + type);

        });

        SingleSDKOpenApi.getInstance().BuglyInit(BuglyAppID);
        SingleSDKOpenApi.getInstance().BuglySetUserId(SystemInfo.deviceUniqueIdentifier);

        SingleSDKOpenApi.getInstance().BuglyEnableExceptionHandler();
        // Each Init call adds another handler, so calling it twice reports every message twice.
        Application.logMessageReceived += delegate (string condition, string stackTrace, LogType type)
        {
            // Only Error, Assert and Exception messages are reported, and the log type's name
            // becomes the report name.
            if (type == LogType.Log || type == LogType.Warning) return;

            BuglyReportException(type.ToString(), condition, stackTrace);

        };
    }

    public static void BuglyReportException(System.Exception ex, string message)
    {
        SingleSDKOpenApi.getInstance().BuglyReportException(ex, message);
    }

    public static void BuglyReportException(string name, string message, string stackTrace)
    {
        SingleSDKOpenApi.getInstance().BuglyReportException(name, message, stackTrace);
       
    }

}
