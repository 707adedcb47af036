using System;
using System.Collections.Generic;

/// <summary>
/// In-app payments. The store plug-in of the platform (IOSPay, InTouchSDKManager) subscribes to
/// pay_Delegate and getGoodsInfo_Delegate and reports back through the other delegates.
/// </summary>
public static class IABPayManager {
    public static event Action<string> pay_Delegate;            // buy the product of this id
    public static event Action<string> getGoodsInfo_Delegate;   // ask the price of this product id

    public static Action<string, string> payInfoBack_Delegate;  // product id, receipt
    public static Action<string> cancelPayCallBack_Delegate;

    public static Dictionary<string, GoodsInfo> goodInfoDic = new Dictionary<string, GoodsInfo>();

    public static void Init() {
    }

    /// <summary>
    /// Called by the store plug-in with the price of a product.
    /// </summary>
    public static void RecevieGoodInfo(string productId, string price) {
    }
}
