// Stand-in for SingleSDK's callbacks into the game (SingleSDKForUnity.CallBackUnity,
// SingleSDK_Variables): the login answer and the SDK's error reports.
using System;

namespace SingleSDKForUnity
{
    public class CallBackUnity
    {
        static CallBackUnity instance;
        public static CallBackUnity getInstance()
        {
            if (instance == null) instance = new CallBackUnity();
            return instance;
        }

        /// <summary>code 1: logged in, msg is the uid.</summary>
        public event Action<int, string> OnLogin;
        public event Action<int, string> OnExecption;

        internal void RaiseLogin(int code, string msg) { if (OnLogin != null) OnLogin(code, msg); }
        internal void RaiseExecption(int code, string msg) { if (OnExecption != null) OnExecption(code, msg); }
    }

    public static class SingleSDK_Variables
    {
        public static string uid;
    }
}
