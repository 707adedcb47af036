/*
 * Shows the daily sign-in reward: it fills in the diamond amount and text, loads the diamond icon
 * asynchronously, tells the server that sign-in succeeded, and plays an opening animation. The
 * animation callback then starts the diamond-move animation. Closing runs the close animation when
 * there is one, hides the window by name, and the hide hook requests fresh player info so the new
 * diamond total can be fetched.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMETOR;
using DG.Tweening;

public class SignInWindow : UIWindowBase
{

     #region 组件定义
    /// <summary>
    /// 钻石数量
    /// </summary>
    public Text T_diamondNum;
    /// <summary>
    /// 奖励钻石数量 
    /// </summary>
    int awardDiamond;
    /// <summary>
    /// 钻石父物体
    /// </summary>
    public GameObject DiamonParent;
    /// <summary>
    /// 介绍
    /// </summary>
    public Text T_Introduce;
    /// <summary>
    /// 图标
    /// </summary>
    public Image I_Diamond;

    /// <summary>
    /// Created by Open_DiamondAni. While it is null, Button_close hides the window directly without
    /// an animation.
    /// </summary>
    AniUIOpen01 aniUI;

    #endregion

    #region 属性
    //变黑的目标最大值
    float n_toColor = 1;
    //初始位置
    Vector3 v3_bgFrom = new Vector3(1300, 0, 0);
    //停止位置
    Vector3 v3_bgTo = new Vector3(0, 0, 0);
    //初始大小
    Vector2 v2_sizeFrom = new Vector2(187, -640);
    //最后大小
    Vector2 v2_sizeTo = new Vector2(187, -327);
    #endregion



    #region  动画属性
    public GameObject go_black;
    public GameObject go_lightBG;
    public GameObject go_Mask;
    public GameObject go_closeButton;

    #endregion

    /// <summary>
    /// Static flag cleared on close; it is shared across all instances.
    /// </summary>
    public static bool isOpen = false;

    public void Initialize(int diamondNum)
    {
        // The icon stays hidden until its texture loads, so no empty image flashes.
        I_Diamond.gameObject.SetActive(false);

        awardDiamond = diamondNum;
        T_diamondNum.text = awardDiamond.ToString();
        T_Introduce.text = UILangLocalManager.GetText("SinginIntroduce"); 

        ResourcesManager.Instance.LoadResourcesDataAsync("Icons/DiamondStoreIcons/cz_01", (ResourceAssetData data) =>
        {
            if (data.MemoryData != null)
            {
                Texture2D mTexture = data.MemoryData as Texture2D;
                I_Diamond.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));
                I_Diamond.SetNativeSize();
                I_Diamond.gameObject.SetActive(true);
            }

        });

        SignInNet net = NetworkManager.Instance.GetMessageController<SignInNet>();
        // The server message is sent on every Initialize, before the animation starts.
        net.SingInSuccess();//发送签到成功信息
        Open_DiamondAni(diamondNum);
    }
    #region 动画


    protected void AniInitialize()
    {
        // Resets every animated element to its start: a transparent black overlay, the light
        // background offscreen at x 1300 with the starting size, an opaque masking parent, and a
        // hidden close button.
        Image img = go_black.GetComponent<Image>();
        img.color = new Color(0, 0, 0, 0);
        RectTransform rect = go_lightBG.GetComponent<RectTransform>();
        rect.sizeDelta = v2_sizeFrom;
        rect.localPosition = v3_bgFrom;
        go_Mask.transform.parent.GetComponent<Image>().color = new Color(0, 0, 0, 1);
        go_Mask.transform.parent.GetComponent<Mask>().enabled = true;
        go_closeButton.SetActive(false);
    }
    public void Open_DiamondAni(int n_Diamond)
    {
        aniUI = new AniUIOpen01();
        // Slides the background from v3_bgFrom to v3_bgTo, resizes it from v2_sizeFrom to
        // v2_sizeTo, and fades the black overlay toward n_toColor.
        aniUI.Initialize(go_black, n_toColor, go_lightBG, v3_bgFrom, v3_bgTo, v2_sizeFrom, v2_sizeTo, go_Mask, go_closeButton);
        aniUI.OpenAni((object[] o) => {
            AniDiamondMove.Initialize(this, n_Diamond, new Vector3(0, 0, -36), 0.5f, DiamonParent, false);
            // Adds a new AniDiamondMove component on each call, after its static setup with the
            // reward amount and DiamonParent.
            AniDiamondMove DiamondAniController = gameObject.AddComponent<AniDiamondMove>();
            DiamondAniController.BeginDiamonAni();
        });
    }
    #endregion
    protected override void OnHideWindow()
    {
        LoginMessageNet Lnet = NetworkManager.Instance.GetMessageController<LoginMessageNet>();
        // Requests player info without a callback as the window hides.
        Lnet.GetPlayerInfo();//获取玩家信息
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void Button_close()
    {
        isOpen = false;
        // The window is hidden by its name string, so it must match the registered window name.
        if (aniUI == null)
            UIManager.Instance.HideWindow("SignInWindow");
        else
        {
            aniUI.CloseAni((object[] o) => {
                UIManager.Instance.HideWindow("SignInWindow");
            });
        }
    }

    public override void Button_Exit()
    {
        Button_close();
    }
}
