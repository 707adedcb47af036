/*
 * Decides which identity the player logs in with and what runs around a login. Initialize restores
 * the saved ID, nickname and platform unless the platform is already "GC". It then puts either
 * that identity or a device-based tourist identity into UserData and subscribes to the connect and
 * login-success events. On connect, a "GC" platform logs in at once; any other platform waits five
 * seconds and then logs in as "GC" or as a tourist, whichever holds by then. After login succeeds,
 * the "GC" identity is saved and a series of data requests goes to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 玩家登陆控制器
/// </summary>
public class LoginController {

	//初始化ID，PlayerPrefs为这个平台保存玩家登陆的ID(每次玩家登陆都记录本地，下次登陆同一个平台默认为该平台）
	public static string userID = string.Empty;
	public static string nickName = string.Empty;
	public static string platform = string.Empty;

	public static void Initialize() 
	{
		if (platform != "GC") {
			userID = PlayerPrefs.GetString("ID", string.Empty);
			nickName = PlayerPrefs.GetString("nickName", string.Empty);
			platform = PlayerPrefs.GetString("platform", string.Empty);
		}

		Debug.Log("LoginController.Initialize() =>  userID: " + userID + " __ platform: " + platform);

		// Runs after the saved values are read, so an empty saved ID falls back to the tourist
		// identity.
		SetOffLineState();

		GlobalEvent.AddEvent(NetworkEvent.ConnectSuccess, ConnectSuccess);
		GlobalEvent.AddEvent(EventEnum.LoginSucess, LoginSucess);
	}

	/// <summary>
	/// 连接成功后自动登录
	/// </summary>
	/// <param name="objs">Objects.</param>
	static void ConnectSuccess(params object[] objs)
	{
		Debug.Log("ConnectSuccess");
		if (platform == "GC") {
			AutoLogin();
		} else {
			// The platform is checked again when the delay ends, so a switch to "GC" during the
			// wait still leads to AutoLogin.
			SetTimeout.add(5f, ()=>{
				if (platform == "GC") {
					AutoLogin();
				} else {
					TouristLogin();
				}
			}, true, true);
		}
	}

	/// <summary>
	/// 登录成功后向服务器获取数据
	/// </summary>
	/// <param name="pars">Pars.</param>
	static void LoginSucess(params object[] pars)
	{
		GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "loginoutSuccess");
		Debug.Log("LoginSucess");
		// SaveLoginMessage writes nothing unless the platform is "GC".
		SaveLoginMessage();

		//---加载关卡数据---//
		PlayerLevelDataNet PLDN = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
		// Level progress is requested for both map types, the normal one and the Hallowmas one.
		PLDN.GetPlayerLevelData();
		PLDN = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
		PLDN.GetPlayerHallowmasLevelData();

		RoleChangeNet RCN = GALMETOR.NetworkManager.Instance.GetMessageController<RoleChangeNet>();
		RCN.GetUnlockRoleInfo();

		PlayerHeadIconNet PHIN = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerHeadIconNet>();
		PHIN.GetUnlockHeadIcon();
		PlayerHeadIconNet headIconNet = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerHeadIconNet>();
		// The stored head icon index defaults to 0 when none was saved.
		int index = PlayerPrefs.GetInt("HeadIconUse", 0);
		headIconNet.UseHeadIcon(index, null);

		TrailChangeNet TCN = GALMETOR.NetworkManager.Instance.GetMessageController<TrailChangeNet>();
		TCN.GetUnlockRoleInfo();

		GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);

		Debug.Log("SingleSDK roleLogin");

		// RoleReg is logged only when UserData reports a registration; RoleLogin is logged on
		// every login success.
		if(UserData.IsRegister) {
			SDKManager.Instance.LogEvent("RoleReg", string.Empty);
		}
		SDKManager.Instance.LogEvent("RoleLogin", string.Empty);
	}

	/// <summary>
	/// 登录接口
	/// </summary>
	public static void Login(string id, string nickName, string platform, string deviceID) 
	{
		LoginMessageNet LMP = GALMETOR.NetworkManager.Instance.GetMessageController<LoginMessageNet>();
		Dictionary<string, object> DICT = new Dictionary<string, object>();
		DICT.Add("ID", id);
		DICT.Add("nickName", nickName);
		DICT.Add("platform", platform);

		// The deviceID key is left out when an empty string is passed, as TouristLogin does.
		if (deviceID != string.Empty) {
			DICT.Add("deviceID", deviceID);
		}

		LMP.Login(DICT);
	}

	public static void Login(Dictionary<string, object> js) 
	{
		LoginMessageNet LMP = GALMETOR.NetworkManager.Instance.GetMessageController<LoginMessageNet>();
	
		LMP.Login(js);
	}
		
	/// <summary>
	/// 自动登陆
	/// </summary>
	public static bool AutoLogin() 
	{	
		// Returns false without logging in when there is no saved ID or the platform is not "GC".
		bool hadData = true;
		if (!string.IsNullOrEmpty(userID) && platform == "GC") {
			Debug.Log("AutoLogin");

			// The device-based tourist ID is sent as deviceID alongside the saved account.
			Login(userID, nickName, platform, "YK_"+SystemInfo.deviceUniqueIdentifier);
		} else {
			hadData = false;
		}

		return hadData;
	}

	/// <summary>
	/// 游客登陆
	/// </summary>
	public static void TouristLogin() 
	{
		Debug.Log("TouristLogin");

		// The tourist ID is "YK_" plus the device identifier under platform "YK", with no nickname
		// and no deviceID key.
		Login("YK_" + SystemInfo.deviceUniqueIdentifier, string.Empty, "YK", string.Empty);
	}

	/// <summary>
	/// 設置離線狀態的玩家ID
	/// </summary>
	public static void SetOffLineState() 
	{
		// With no ID yet, the player gets the tourist identity, written both to UserData and back
		// to these fields so later platform checks see "YK".
		if (userID == string.Empty) {
			UserData.ID = "YK_" + SystemInfo.deviceUniqueIdentifier;
			UserData.platform = "YK";
			userID = UserData.ID;
			platform = UserData.platform;
		} else {
			UserData.ID = userID;
			UserData.platform = platform;
		}
	}

	/// <summary>
	/// 保存登陸信息
	/// </summary>
	public static void SaveLoginMessage() 
	{
		// The values written come from UserData, not from this class's fields.
		if (platform == "GC") {
			PlayerPrefs.SetString("ID", UserData.ID);
			PlayerPrefs.SetString("platform", UserData.platform);
			PlayerPrefs.SetString("nickName", UserData.nickName);
			PlayerPrefs.Save();
		}
	}

	public static void Logout() 
	{
		LoginMessageNet LMP = GALMETOR.NetworkManager.Instance.GetMessageController<LoginMessageNet>();
		LMP.Logout();
	}
}
