using System;
using System.Collections.Generic;
using UnityEngine;
using GALMETOR;

/// <summary>
/// In-app payments. The store plug-in of the platform (IOSPay, InTouchSDKManager) subscribes to
/// pay_Delegate and getGoodsInfo_Delegate and reports back through the other delegates.
/// </summary>
public static class IABPayManager {
    /// <summary>
    /// The purchase that the server checks: productId, receipt. It adds the good's diamonds and
    /// pushes them (DiamondRewardsReceiveNet).
    /// </summary>
    public const int PayCode = 0x39;

    public static event Action<string> pay_Delegate;            // buy the product of this id
    public static event Action<string> getGoodsInfo_Delegate;   // ask the price of this product id

    public static Action<string, string> payInfoBack_Delegate;  // product id (empty: not paid), receipt
    public static Action<string> cancelPayCallBack_Delegate;

    public static Dictionary<string, GoodsInfo> goodInfoDic = new Dictionary<string, GoodsInfo>();

    /// <summary>
    /// Picks the platform's bridge, so that only it subscribes: IOSPay on iPhone (its Start);
    /// InTouchSDKManager on Android with SDKLoginType HuaWei_InTouch (its Init, which
    /// SDKLoginController.Login makes). Elsewhere nothing sells: every purchase is not paid.
    /// </summary>
    public static void Init() {
        payInfoBack_Delegate = PayInfoBack;
        cancelPayCallBack_Delegate = (msg) => NotPaid();
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            IOSPay bridge = IOSPay.Instance;    // made here: its Start subscribes
            Debug.Log("IABPayManager: bridge " + bridge.name);
        }
    }

    public static void GetGoodsInfo(string productId) {
        if (getGoodsInfo_Delegate != null) {
            getGoodsInfo_Delegate(productId);
        }
    }

    /// <summary>
    /// Buys only what the bridge has priced (the Huawei bridge throws on an unknown SKU).
    /// </summary>
    public static void Pay(string productId) {
        if (pay_Delegate == null || !goodInfoDic.ContainsKey(productId)) {
            NotPaid();
            return;
        }
        pay_Delegate(productId);
    }

    /// <summary>
    /// Called by the store plug-in with the price of a product.
    /// </summary>
    public static void RecevieGoodInfo(string productId, string price) {
        GoodsInfo info;
        if (!goodInfoDic.TryGetValue(productId, out info)) {
            goodInfoDic.Add(productId, info = new GoodsInfo());
            info.productId = productId;
        }
        info.price = price;
        DiamondStoreWindow store = UIManager.Instance.GetUIWindowInCache<DiamondStoreWindow>();
        if (store != null) {
            store.ShowPrice(info);
        }
    }

    static void PayInfoBack(string productId, string receipt) {
        DiamondStoreConfig good = string.IsNullOrEmpty(productId) ? null
            : Utils.GetItemFromFieldValue(ConfigDataManager.GetConfig<DiamondStoreConfig>(), "productId", productId);
        if (good == null) {
            NotPaid();
            return;
        }
        NetworkManager.Instance.Send(NetWorkSendReceiveBase.NewMessage(PayCode, "productId", productId, "receipt", receipt));
        SDKManager.PayEvent(productId, goodInfoDic.ContainsKey(productId) ? goodInfoDic[productId].price : good.price, "USD");
    }

    static void NotPaid() {
        Debug.Log("IABPayManager: not paid");
        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "notPaid");
    }
}
