/*
 * Bridges the native iOS in-app purchase code to IABPayManager. Start initializes the native IAP
 * manager on iPhone and registers this object as IABPayManager's purchase and product-info
 * handler. A purchase stores the requested goods ID in n_goodsID. The native side then answers
 * through the public methods, which forward results, cancellations and price info to
 * IABPayManager.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Analytics;

public class IOSPay : MonoSingleton<IOSPay>
{

	public string n_goodsID; //当前要购买的商品ID

	
	[DllImport("__Internal")]

	private static extern void InitIAPManager();//初始化内购

	[DllImport("__Internal")]

	private static extern bool IsProductAvailable();//是否可以购买

	[DllImport("__Internal")]

	public static extern void RequstProductInfo(string s);//从服务器获取商品信息

	[DllImport("__Internal")]

	private static extern void BuyProduct(string s);//购买

    private string[] recivePriceInfo;

    /// <summary>
    /// The native result s is paired with n_goodsID, so it is reported against whichever product
    /// PayFromDiamondStore last requested.
    /// </summary>
    public void ProvideContent(string s)
    {
       
        if (IABPayManager.payInfoBack_Delegate != null)
        {
            IABPayManager.payInfoBack_Delegate(n_goodsID, s);
        }
        Debug.Log("[MsgFrom ios]proivideContent : "+s);
    }

    void Start()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			InitIAPManager();
		}
        Debug.Log("IOS Pay 初始化！");
        IABPayManager.pay_Delegate += PayFromDiamondStore;
        IABPayManager.getGoodsInfo_Delegate += RequstProductInfo;
        
	}

    public void PayFromDiamondStore(string goodsID)
	{
        Debug.Log("goodsID" + goodsID);
		n_goodsID = goodsID;
		BuyProduct(goodsID.ToString());
	}

    public void UserCancelledBuy(string s)
    {
        if (IABPayManager.cancelPayCallBack_Delegate != null)
            IABPayManager.cancelPayCallBack_Delegate(s);
    }

    //返回商品信息
    public void RecivePriceInfo(string product_price)
    {
        Debug.Log("商品价格信息返回："+product_price);
        // Price info arrives as "productId|price", and messages without the separator are ignored.
        // The first answer for a product stays in goodInfoDic, while RecevieGoodInfo still gets
        // the latest price.
        if (!product_price.Contains("|"))
            return;
        recivePriceInfo = product_price.Split(('|'));
        string productId = recivePriceInfo[0];
        string price = recivePriceInfo[1];
        if (!IABPayManager.goodInfoDic.ContainsKey(productId)) {
            GoodsInfo info = new GoodsInfo();
            info.productId = productId;
            info.price = price;

            IABPayManager.goodInfoDic.Add(productId, info);
        }
        IABPayManager.RecevieGoodInfo(productId, price);
    }
}
