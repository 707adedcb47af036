/*
 * Drives the InTouch SDK for login, product lookup and payment, and feeds the results to
 * IABPayManager. Init stores the login callback, registers Pay and GetGoodsInfo as IABPayManager's
 * handlers, and starts the SDK with this GameObject's name so the native side can call the public
 * methods here. A successful init triggers login, and a successful login fetches SKU details.
 * Those details fill skuDic, which Pay and GetGoodsInfo read. Awake keeps the object across scene
 * loads so the callbacks still have a target.
 */
using UnityEngine;
using System.Collections.Generic;
using GALMETOR.MiniJSON;

public class InTouchSDKManager : MonoSingleton<InTouchSDKManager>
{
    CallBack<Dictionary<string, object>> initCallBack;

   
    string appID = "INTOUCH_APP_ID";
    string appkey = "INTOUCH_APP_KEY";

    /// <summary>
    /// Product IDs asked for before skuDic held them. GetSkuDetailsCallBack answers them once
    /// skuDic is filled, but nothing removes them, so every later SKU callback reports them again.
    /// </summary>
    List<string> tempProductIdList = new List<string>();
    
	public Dictionary<string, SkuDetail> skuDic = new Dictionary<string, SkuDetail>();


    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Remembered so PayCallBack, whose answer is read here only for its error code, can name the
    /// product bought.
    /// </summary>
    string payProductId;
    public void Init(CallBack<Dictionary<string, object>> callBack)
    {
        Debug.Log("InTouchSDKManager.Init-------------------------------------");
        initCallBack = callBack;
        IABPayManager.pay_Delegate += Pay;
        IABPayManager.getGoodsInfo_Delegate += GetGoodsInfo;

        InTouchBinding.Init(this.gameObject.name, appID, appkey);
    }
    public void TestCallBack(string da)
    {
        Debug.Log("InTouchSDKManager.TestCallBack-------------------------------------data:" + da);
    }
    public void ExceptionCallBack(string da)
    {
        Debug.Log("InTouchSDKManager.ExceptionCallBack-------------------------------------data:" + da);
    }
    public void Pay(string productId)
    {
        Debug.Log("InTouchSDKManager.Pay-------------------------------------");
        payProductId = productId;
        // Pay expects an earlier SKU callback to have stored productId in skuDic; the indexer
        // throws for an unknown ID.
        var sku = skuDic[productId];
        InTouchBinding.Pay(sku.productId, sku.title, sku.price_amount.ToString());
    }
    public void GetGoodsInfo(string productId)
    {
        Debug.Log("InTouchSDKManager.GetGoodsInfo-------------------------------------");
        if (skuDic.ContainsKey(productId))
        {
            IABPayManager.RecevieGoodInfo(productId, skuDic[productId].price);
        }
        else
        {
            tempProductIdList.Add(productId);
            // Every cache miss requests the whole SKU list again.
            InTouchBinding.GetSkuDetails();
        }
    }


    //------------------------回调函数--------------电信平台SDK-----------------------------------------------




    void InitSDKCallBack(string paramInt)
    {
        // The SDK answers with a numeric string, and only 0 moves on to login; a non-numeric
        // string makes int.Parse throw.
        int code = int.Parse(paramInt);
        Debug.Log("InitSDKCallBack : " + paramInt + " ----------------------------------------------");
        if (code == 0)
        {
            InTouchBinding.Login();
        }
    }

    public void LoginCallBack(string code)
    {
        Debug.Log("LoginCallBack : " + code + " ----------------------------------------------");
        int c = int.Parse(code);

        Dictionary<string, object> info = new Dictionary<string, object>();
        // The login answers only a code, so the callback, which reads "ID", gets no player.
        if (initCallBack != null && info.ContainsKey("ID"))
            initCallBack(info);
        // Only code 0 moves on to fetching SKU details.
        if (c == 0)
        {
            InTouchBinding.GetSkuDetails();
        }
    }


    public void GetSkuDetailsCallBack(string resultData)
    {
        Debug.Log("GetSkuDetailsCallBack-------------------------------------------------------- :" + resultData);

        Dictionary<string, object> data = Json.Deserialize(resultData) as Dictionary<string,object>;
        // The JSON must hold "errorCode". On 0, "Datas" is a list of SKU objects whose fields are
        // all read with ToString, with price_amount parsed as a double.
        int code = int.Parse(data["errorCode"].ToString());
        if (code == 0)
        {
			List<object> datas = data["Datas"] as List<object> ;
            for (int i = 0; i < datas.Count; i++)
            {
				Dictionary<string,object> skuInfo = datas[i] as Dictionary<string,object> ;
                SkuDetail detail = new SkuDetail();
                detail.productId = skuInfo["productId"].ToString();
                detail.price = skuInfo["price"].ToString();
                detail.price_amount = double.Parse(skuInfo["price_amount"].ToString());
                detail.price_currency_code = skuInfo["price_currency_code"].ToString();
                detail.title = skuInfo["title"].ToString();
                detail.description = skuInfo["description"].ToString();
                // Indexer assignment, so a product listed twice, or again in a later callback,
                // overwrites the older entry instead of throwing.
                skuDic[detail.productId] = detail;
            }
            for (int i = 0; i < tempProductIdList.Count; i++)
            {
                // Each pending ID must now be in skuDic, and it is reported with its display
                // price.
                IABPayManager.RecevieGoodInfo(tempProductIdList[i], skuDic[tempProductIdList[i]].price);
            }
        }
        else
        {
            Debug.LogError("GetSkuDetailsCallBack errorCode :" + code);
        }


    }

    public void PayCallBack(string resultData)
    {
        Debug.Log("PayCallBack :" + resultData);
        Dictionary<string, object> data = Json.Deserialize(resultData) as Dictionary<string, object>;
        int code = int.Parse(data["errorCode"].ToString());
        if (code == 0)
        {
            Dictionary<string, object> purchaseData = data["datas"] as Dictionary<string, object>;

            // On success the raw result JSON is handed on with payProductId; on any other code
            // both arguments are empty strings, which is how the handler learns of a failure.
            if (IABPayManager.payInfoBack_Delegate != null)
            {
                IABPayManager.payInfoBack_Delegate(payProductId, resultData);
            }
        }
        else
        {
            if (IABPayManager.payInfoBack_Delegate != null)
            {
                IABPayManager.payInfoBack_Delegate(string.Empty, string.Empty);
            }
        }
    }

}
/// <summary>
/// One product as the SDK lists it: price is the display text passed to IABPayManager, and
/// price_amount is the number sent to InTouchBinding.Pay.
/// </summary>
public class SkuDetail
{
    public string productId;
    public string price;
    public double price_amount;
    public string price_currency_code;
    public string title;
    public string description;
}
