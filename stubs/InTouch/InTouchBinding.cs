// Stand-in for the InTouch (Huawei) SDK's native bridge (InTouchBinding): the native side answers
// each call on a later frame by calling a method of the GameObject named in Init with one string,
// as UnitySendMessage does. Login always succeeds, the product list is this stand-in's own, and
// billing is not available here: every payment answers not paid.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public static class InTouchBinding
{
    class Product
    {
        public string productId;
        public double amount;
        public string title;
        public string description;
        public Product(string productId, double amount, string title, string description)
        {
            this.productId = productId;
            this.amount = amount;
            this.title = title;
            this.description = description;
        }
    }

    const string Currency = "USD";

    static readonly Product[] products =
    {
        new Product("diamond_60", 0.99, "60 Diamonds", "A pouch of 60 diamonds"),
        new Product("diamond_300", 4.99, "300 Diamonds", "A bag of 300 diamonds"),
        new Product("diamond_980", 14.99, "980 Diamonds", "A chest of 980 diamonds"),
    };

    // Error codes of the native side.
    const int Ok = 0;
    const int NotInitialized = 1;
    const int NotLoggedIn = 2;
    const int BillingUnavailable = 3;
    const int UnknownProduct = 4;

    static string objectName;
    static bool loggedIn;

    static void Answer(string method, string argument)
    {
        Debug.Log("[InTouch] " + method + " " + argument);
        Engine.SendMessageLater(objectName, method, argument);
    }

    /// <summary>Answers InitSDKCallBack with the result code ("0" when the app id and key are given).</summary>
    public static void Init(string objName, string appId, string appKey)
    {
        objectName = objName;
        loggedIn = false;
        bool ok = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appKey);
        Answer("InitSDKCallBack", (ok ? Ok : NotInitialized).ToString());
    }

    /// <summary>Answers LoginCallBack with the result code.</summary>
    public static void Login()
    {
        if (objectName == null) { Debug.LogWarning("[InTouch] Login before Init"); return; }
        loggedIn = true;
        Answer("LoginCallBack", Ok.ToString());
    }

    /// <summary>Answers GetSkuDetailsCallBack with {"errorCode":0,"Datas":[...]} listing the products.</summary>
    public static void GetSkuDetails()
    {
        if (objectName == null) { Debug.LogWarning("[InTouch] GetSkuDetails before Init"); return; }
        if (!loggedIn)
        {
            Answer("GetSkuDetailsCallBack", "{\"errorCode\":" + NotLoggedIn + ",\"errorMsg\":\"not logged in\"}");
            return;
        }
        var sb = new StringBuilder();
        sb.Append("{\"errorCode\":" + Ok + ",\"Datas\":[");
        for (int i = 0; i < products.Length; i++)
        {
            var p = products[i];
            if (i > 0) sb.Append(',');
            sb.Append('{');
            sb.Append("\"productId\":").Append(Quote(p.productId)).Append(',');
            sb.Append("\"price\":").Append(Quote(PriceText(p.amount))).Append(',');
            sb.Append("\"price_amount\":").Append(p.amount.ToString(CultureInfo.InvariantCulture)).Append(',');
            sb.Append("\"price_currency_code\":").Append(Quote(Currency)).Append(',');
            sb.Append("\"title\":").Append(Quote(p.title)).Append(',');
            sb.Append("\"description\":").Append(Quote(p.description));
            sb.Append('}');
        }
        sb.Append("]}");
        Answer("GetSkuDetailsCallBack", sb.ToString());
    }

    /// <summary>Answers PayCallBack: billing is not available here, so never paid (a non-zero errorCode).</summary>
    public static void Pay(string productId, string title, string price)
    {
        if (objectName == null) { Debug.LogWarning("[InTouch] Pay before Init"); return; }
        int code = !loggedIn ? NotLoggedIn : Find(productId) == null ? UnknownProduct : BillingUnavailable;
        string msg = code == NotLoggedIn ? "not logged in" : code == UnknownProduct ? "unknown product " + productId : "billing not available";
        Answer("PayCallBack", "{\"errorCode\":" + code + ",\"errorMsg\":" + Quote(msg) + ",\"productId\":" + Quote(productId) + "}");
    }

    static Product Find(string productId)
    {
        foreach (var p in products) if (p.productId == productId) return p;
        return null;
    }

    static string PriceText(double amount)
    {
        return "$" + amount.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static string Quote(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in s ?? "")
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
