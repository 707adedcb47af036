/*
 * Shows one leaderboard row for a level: the player's name, time and head icon, with extra markers
 * when the row is the current user. When the row is a new top holder, a coroutine plays a fly-in
 * diamond animation that counts the shown diamond total up, then asks the server for fresh player
 * info. OnDisable completes the count if the animation is cut short, and the same enable and
 * disable pair adds and removes the record-received handler that closes the level choice window.
 */
using SUIFW;
using GALMETOR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelTopPlayerInfoShow : MonoBehaviour
{
    public Image headIcon;                      //头像
    public Text nickName;                       //昵称
    public Text useTime;                        //通过时间
    public GameObject showMySelf;               //显示自己，隐藏同类数据
    public GameObject award;                    //成为本关最佳的奖励图标
    public Text awardDiamond_text;              //成为本关最佳的奖励数值
    public Transform ainPos;                    //奖励目的地点，用于播放水晶倒入动效
    public GameObject DiamonParent;             //水晶父对象

    private LevelHighScorePlayer levelHighScorePlayer;

    //UI显示特效
    private GameObject fx;

    private Text diamondText;                   //水晶数值显示改变
    private int awardDiamond;                   //可获得的奖励水晶值

    private bool isAnimRunning;                 //动画是否正在运行中

    void Awake()
    {
        // The effect is created under showMySelf, so it is only visible while that marker is
        // active.
        fx = GetInstanceObject.GetInstance(showMySelf, "fx_sjs08");
        fx.SetActive(false);

        award.SetActive(false);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="levelHighScorePlayer">相关数据</param>
    /// <param name="isNewTopOne">是否擂台最佳，如果是，播放最佳动效</param>
    public void Initialize(LevelHighScorePlayer levelHighScorePlayer, bool isNewTopOne, Text diamondText)
    {
        // The diamond text belongs to another window; the animation and OnDisable write totals
        // into it.
        this.diamondText = diamondText;
        this.levelHighScorePlayer = levelHighScorePlayer;

        //显示数据
        nickName.text = levelHighScorePlayer.nickName;
        useTime.text = Utils.GetTimeFormat(levelHighScorePlayer.timeCost);


        //头像图
        List<PlayerHeadIconConfig> headIconConfig = ConfigDataManager.GetConfig<PlayerHeadIconConfig>();
        // An empty head icon id is replaced with "0" in the passed data itself before the config
        // lookup.
        if (string.IsNullOrEmpty(levelHighScorePlayer.headIcon))
        {
            levelHighScorePlayer.headIcon = "0";
        }

        PlayerHeadIconConfig conf = Utils.GetItemFromFieldValue(headIconConfig, "id", levelHighScorePlayer.headIcon);
        // The icon loads asynchronously, and a result without memory data leaves the current
        // sprite unchanged.
        ResourcesManager.Instance.LoadResourcesDataAsync(conf.iconPath, (data) =>
        {
            if (data.MemoryData != null)
            {
                Texture2D icon = (Texture2D)data.MemoryData;
                // The sprite covers the whole texture with a centered pivot.
                headIcon.sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
            }
        });

        // The self marker and award icon are shown only when this row's id equals the current
        // user's id.
        showMySelf.SetActive(levelHighScorePlayer.id == UserData.ID);
        award.SetActive(levelHighScorePlayer.id == UserData.ID);


        if (isNewTopOne)
        {
            Debug.Log("显示擂主动画 ： " + GameData.getTopAwardDiamond);
            // The award is read from GameData and then set to 0, so a second Initialize does not
            // play it again. Both markers are hidden so the coroutine can reveal them in order.
            awardDiamond = GameData.getTopAwardDiamond;
            awardDiamond_text.text = "X" + awardDiamond;
            GameData.getTopAwardDiamond = 0;
            award.SetActive(false);
            showMySelf.SetActive(false);
            StartCoroutine(ShowNewTopOneEffect());
        }
    }

    /// <summary>
    /// 历史同关卡最佳记录升级特效
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowNewTopOneEffect()
    {
        // Set for the whole animation so OnDisable can tell it was interrupted and put the final
        // total in place.
        isAnimRunning = true;
        yield return new WaitForSeconds(0.25f);
        showMySelf.SetActive(true);
        fx.SetActive(true);

        yield return new WaitForSeconds(0.9f);

        AudioManager.Instance.PlaySFX("combo-03");

        yield return new WaitForSeconds(0.7f);
        award.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        //增加水晶
        float waitTime = 0.15f;
        // held is read once before any diamond lands, so each landing shows held + landed, from
        // held + 1 up to held + awardDiamond.
        int held = UserData.DiamondNumber, landed = 0;
        for (int i = 0; i < awardDiamond; i++)
        {
            GameObject effect = GetInstanceObject.GetInstance(DiamonParent, "fx_diamond");
            effect.SetActive(true);

            AnimSystem.Move(effect, effect.transform.position, ainPos.position, 0.4f, InteType.InBack, false, (objs) =>
             {
                 AudioManager.Instance.PlaySFX("getDiamond");
                 // Counts up from the diamonds held when they start, one per landed diamond.
                 landed++;
                 diamondText.text = (held + landed).ToString();
                 GameObject landFx = GetInstanceObject.GetInstance((GameObject)objs[0], "fx_sjs18");
                 // The hit effect is detached before its parent diamond is destroyed, so it can
                 // still live its 0.5 s.
                 landFx.transform.SetParent(null);
                 Destroy((GameObject)objs[0]);
                 Destroy(landFx, 0.5f);
             }, effect);

            yield return new WaitForSeconds(waitTime);

            waitTime -= 0.03f;
            if (waitTime < 0.05f)
            {
                waitTime = 0.05f;
            }


        }
        while (landed < awardDiamond) yield return null;

        /**** 当前自己同服务器上的水晶数值有差异，要同步 ****/
        /**** 差异原因可能是网络不好，上发水晶数值失败导致的 ***/
        LoginMessageNet loginMessageNet = NetworkManager.Instance
            .GetMessageController<LoginMessageNet>();
        loginMessageNet.GetPlayerInfo(null);

        isAnimRunning = false;
        yield return new WaitForEndOfFrame();
        //可能因为本次增加的水晶而导致总数达到百万级，需要获取更新
        LoginMessageNet net = NetworkManager.Instance.GetMessageController<LoginMessageNet>();
        net.GetPlayerInfo(null);

    }

    void Update()
    {
        //按钮O测试
        if (Input.GetKeyDown(KeyCode.O))
        {
            // Pressing O replays the animation with 5 diamonds, starting from the current
            // UserData.DiamondNumber.
            awardDiamond = 5;
            StartCoroutine(ShowNewTopOneEffect());
        }
    }

    /// <summary>
    /// The handler is added on enable and removed in OnDisable, so it runs only while this row is
    /// active.
    /// </summary>
    void OnEnable()
    {
        GlobalEvent.AddEvent(EventEnum.RecordFileReceiveSuccess, RecordFileReceiveSuccess);
    }

    void OnDisable()
    {
        fx.SetActive(false);
        award.SetActive(false);
        GlobalEvent.RemoveEvent(EventEnum.RecordFileReceiveSuccess, RecordFileReceiveSuccess);

        // When disabled mid-animation, the text jumps to the stored total plus the full award, and
        // player info is requested again.
        if (isAnimRunning)
        {
            isAnimRunning = false;
            diamondText.text = (UserData.DiamondNumber + awardDiamond).ToString();

            /**** 当前自己同服务器上的水晶数值有差异，要同步 ****/
            /**** 差异原因可能是网络不好，上发水晶数值失败导致的 ***/
            LoginMessageNet loginMessageNet = NetworkManager.Instance
                .GetMessageController<LoginMessageNet>();
            loginMessageNet.GetPlayerInfo(null);
        }
    }

    /// <summary>
    /// Runs when a record file is received. It hides the level choice window during a camera fade.
    /// </summary>
    private void RecordFileReceiveSuccess(params object[] paras)
    {
        //关闭窗口
        CameraFade.Instance.FadeInToOut(0.3f, 0.0f, 0.3f, delegate
        {
            UIManager.Instance.HideWindow("GameLevelChooseWindow", null, true);
        });
    }



    //播放记录--------------------------
    public void Button_playBack()
    {
        AudioManager.Instance.PlaySFX("button");

        // Playback always uses the TraditionalForest map for the row's level ID, and the map type
        // is set to match.
        GameData.levelMapModelInfo = LevelMapController.Instance.GetMapLevelData(LevelMapType.TraditionalForest, levelHighScorePlayer.levelID);

        PlaybackController.Instance.Initialize(levelHighScorePlayer.id, GameModel.missionModel, levelHighScorePlayer.levelID);
        GameData.levelMapType = LevelMapType.TraditionalForest;
    }

    //添加好友--------------------------
    public void Button_addFriend()
    {
        AudioManager.Instance.PlaySFX("button");
        // Both social buttons only show the "functionLock" hint.
        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "functionLock");
    }

    //点赞------------------------------
    public void Button_like()
    {
        AudioManager.Instance.PlaySFX("button");
        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "functionLock");
    }

}
