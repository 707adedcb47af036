/*
 * Stamina shop window. It builds one StaminaStoreItem per config row, tracks a single selected
 * item, and buys its stamina with diamonds. Items report clicks through ChooseItem, which moves
 * the highlight and shows the OK button. Button_OK checks the balance and applies the purchase
 * locally in test mode, or after the server confirms it.
 */
using GALMETOR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StaminaStoreWindow : UIWindowBase
{
    public GameObject itemPrefab;
    public GameObject parent_OBJ;

    public GameObject button_ok_obj;

    /// <summary>
    /// Pool of created items. It only grows and is reused by index on each Initialize.
    /// </summary>
    List<StaminaStoreItem> itemList = new List<StaminaStoreItem>();

    public List<StaminaStoreConfig> confList;

    public ScrollRect scrollrect;

    #region 组件定义
    AniUIOpen01 aniUI;
    #endregion

    #region 属性
    //变黑的目标最大值
    float n_toColor = 1;
    //初始位置
    Vector3 v3_bgFrom = new Vector3(1300, 59, 0);
    //停止位置
    Vector3 v3_bgTo = new Vector3(0, 59, 0);
    //初始大小
    Vector2 v2_sizeFrom = new Vector2(202, -635);
    //最后大小
    Vector2 v2_sizeTo = new Vector2(202, -317);
    #endregion



    #region  动画属性
    public GameObject go_black;
    public GameObject go_lightBG;
    public GameObject go_Mask;
    public GameObject go_closeButton;

    #endregion

    protected override void OnAwake()
    {
        confList = ConfigDataManager.GetConfig<StaminaStoreConfig>();
    }
    public override void Initialize()
    {
        // Scrolling is enabled only above four entries; with four or fewer it is disabled.
        if(confList.Count>4)
        {
            scrollrect.enabled = true;
        }
        else
        {
            scrollrect.enabled = false;
        }
        for (int i = 0; i < confList.Count; i++)
        {
            StaminaStoreItem item;
            // Creates an item only past the pool's end. Six configs create six items on the first
            // open, and later opens reuse them.
            if (i > itemList.Count - 1)
            {
                GameObject go = GameObject.Instantiate(itemPrefab);
                go.SetActive(true);
                go.transform.SetParent(parent_OBJ.transform);

                item = go.GetComponent<StaminaStoreItem>();
                itemList.Add(item);
            }
            else
            {
                item = itemList[i];
            }

            item.Initialize(confList[i], this);
           
        }

        // The OK button stays hidden until an item is chosen.
        button_ok_obj.SetActive(false);

        aniUI = new AniUIOpen01();
        aniUI.Initialize(go_black, n_toColor, go_lightBG, v3_bgFrom, v3_bgTo, v2_sizeFrom, v2_sizeTo, go_Mask, go_closeButton);
        aniUI.OpenAni((object[] o) => {
        });
    }
    protected override void OnHideWindow()
    {
        // Clears the selection so the next opening starts with nothing chosen.
        if (currentChooseItem)
        {
            currentChooseItem.Choose(false);
            currentChooseItem = null;
            button_ok_obj.SetActive(false);
        }
    }

    StaminaStoreItem currentChooseItem;
    public void ChooseItem(StaminaStoreItem item)
    {
        // Unmarks the previous item first, so at most one highlight is visible; passing null just
        // clears the selection.
        if (currentChooseItem)
            currentChooseItem.Choose(false);
        currentChooseItem = item;

        if ((currentChooseItem != null))
        {
            currentChooseItem.Choose(true);
            button_ok_obj.SetActive(true);
        }
        else
        {
            button_ok_obj.SetActive(false);
        }
    }
    public void Button_Back()
    {
        // Clears the selection before the close animation starts.
        ChooseItem(null);
        if (aniUI == null)
            UIManager.Instance.HideWindow(this);
        else
        {
            aniUI.CloseAni((object[] o) =>
            {
                UIManager.Instance.HideWindow(this);
            });
        }

    }
    public override void Button_Exit()
    {
        Button_Back();
    }

    /// <summary>
    /// 点击购买后。
    /// </summary>
    public void Button_OK()
    {
        if (currentChooseItem)
            currentChooseItem.Choose(false);
        button_ok_obj.SetActive(false);

       StaminaStoreConfig  conf = currentChooseItem.conf;

        // The purchase is refused when the cost exceeds the current diamonds. For example, a cost
        // of 20 with 15 diamonds shows the "noDiamond" hint and changes nothing.
        if (conf.costNum > UserData.DiamondNumber)
        {
            //钻石不足。
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "noDiamond");
        }
        else
        {
            if (UserData.TestModel)
            {
                // In test mode, diamonds are spent and stamina is added locally without contacting
                // the server.
                UserData.DiamondNumber -= conf.costNum;
                MonoSingleton<StaminaChangeController>.Instance.SetStaminaNum(conf.goodsNumber + UserData.Stamina);
                GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "BuyStaminaSuccess", conf.goodsNumber);
                GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
            }
            else
            {
                StaminaChangeNet net = NetworkManager.Instance.GetMessageController<StaminaChangeNet>();
                // Otherwise, local stamina and diamonds change only inside the callback, after the
                // server reports success.
                net.BuyStamina(conf.goodsNumber, conf.costNum, (bool result) =>
                {
                    Debug.Log("BuyStamina : "+result);
                    if (result)
                    {
                        // The new stamina total is the current stamina plus the pack amount, and
                        // it is read when the reply arrives.
                        MonoSingleton<StaminaChangeController>.Instance.SetStaminaNum(conf.goodsNumber + UserData.Stamina);
                        UserData.DiamondNumber -= conf.costNum;

                        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
                        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "BuyStaminaSuccess", conf.goodsNumber);

                    }
                    else
                    {
                        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "BuyStaminaFail");
                    }
                });
            }
        }
      
    }

   
}
