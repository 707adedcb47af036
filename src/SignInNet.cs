/*
 * Sends the sign-in confirmation, using the code held by LoginMessageNet under the "MC" key.
 */
using System.Collections.Generic;
/// <summary>
/// 签到网络
/// </summary>
public class SignInNet : NetWorkSendReceiveBase
{
    /// <summary>
    /// 成功签到
    /// </summary>
    public void SingInSuccess()
    {
        Dictionary<string, object> paramDic = new Dictionary<string, object>();

        paramDic.Add("MC", LoginMessageNet.SignInCode);
        SendMessage(paramDic);
    }
}
