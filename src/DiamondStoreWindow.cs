/*
 * Builds one store row for each DiamondStoreConfig row, once, when the window wakes. Each
 * Initialize then refreshes the prices: prices already in IABPayManager.goodInfoDic are shown at
 * once, and the others are asked of the bridge. IABPayManager.RecevieGoodInfo answers later by
 * calling ShowPrice. priceTexts, keyed by product id, joins these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The diamond store: a row for each good of DiamondStoreConfig, with the price that the payment
/// bridge reports; buying goes through IABPayManager to the bridge.
/// </summary>
public class DiamondStoreWindow : UIWindowBase {
    public GameObject itemPrefab;   // a row: Button, texts "Diamonds" and "Price"
    public Transform parent;

    Dictionary<string, Text> priceTexts = new Dictionary<string, Text>();

    public static void OpenDiamondStore() {
        UIManager.Instance.OpenWindow<DiamondStoreWindow>();
    }

    protected override void OnAwake() {
        foreach (DiamondStoreConfig good in ConfigDataManager.GetConfig<DiamondStoreConfig>()) {
            GameObject row = Instantiate(itemPrefab, parent);
            row.name = good.productId;
            row.SetActive(true);
            row.transform.Find("Diamonds").GetComponent<Text>().text = good.diamonds.ToString();
            // If two rows share a product id, the later row's text replaces the earlier one here,
            // so only the later row gets price updates.
            priceTexts[good.productId] = row.transform.Find("Price").GetComponent<Text>();
            priceTexts[good.productId].text = good.price;
            string productId = good.productId;
            row.GetComponent<Button>().onClick.AddListener(() => {
                AudioManager.Instance.PlaySFX("button");
                IABPayManager.Pay(productId);
            });
        }
    }

    public override void Initialize() {
        foreach (string productId in priceTexts.Keys) {
            if (IABPayManager.goodInfoDic.ContainsKey(productId)) {
                ShowPrice(IABPayManager.goodInfoDic[productId]);
            } else {
                // The price arrives later, through RecevieGoodInfo calling ShowPrice.
                IABPayManager.GetGoodsInfo(productId);
            }
        }
    }

    public void ShowPrice(GoodsInfo info) {
        // Prices of products that have no row are ignored.
        if (priceTexts.ContainsKey(info.productId)) {
            priceTexts[info.productId].text = info.price;
        }
    }
}
