/*
 * Runs the Hallowmas level map, with several parts. A ring of candle items shows saved Hallowmas
 * progress, a one-time pumpkin lighting plays after every level is passed, and there is a reward
 * notice dialog, a social-page reward and clickable decorations. OnAwake builds all the candles,
 * and Initialize starts the music and sets the pumpkin state from PlayerPrefs. Each
 * OnShowWindowEnd refreshes the candles, checks the all-pass reward and opens the dialog. When
 * HallowmasLevelPassWindow leaves GameData.levalShowUnlockFXData set, the show step animates that
 * newly unlocked candle and clears the value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HallowmasWindow : UIWindowBase
{
    /// <summary>
    /// Degrees between candles: 360 / 10 = 36.
    /// </summary>
    float candleStep;

    private int levelNum = 10;
    private List<CandleItems> candleItemList = new List<CandleItems>();
    public GameObject itemPrefab;
    public GameObject parent_OBJ;

    public HallowmasNoticeDialog Dialog;
    public GameObject go_pumpkin_dark;
    public GameObject go_allPass;
    public Text FaceBookInfo;

    //左右头骨
    public Transform tr_LeftHead;
    public Button B_LeftHead;
    public Transform tr_RightHead;
    public Button B_RightHead;
    private Vector3 headRotateStep = new Vector3(0, 0, 40);
    private float n_headAniTime = 0.5f;
    private int l_headRotateDir = 1;

    //乌鸦
    public Animator ani_Crow;

    //蝙蝠
    public GameObject FX_Bats;
    /// <summary>
    /// Bat effect cooldown. A tree click clears b_haveBat, and OnUpdate restores it once n_batCD
    /// has counted down from 3 s; the bats hide after n_batHide (2 s).
    /// </summary>
    private bool b_haveBat = true;
    private float n_batCD = 3;
    private float n_batHide = 2;

    protected override void OnAwake()
    {
        candleStep = 360 / levelNum;
        itemPrefab.SetActive(false);

        InitializeCandleItems();
        FX_Bats.SetActive(false);
        go_allPass.SetActive(false);

        FaceBookInfo.text=UILangLocalManager.GetText("FaceBookInfo");

    }
    protected override void OnUpdate()
    {
        if (!b_haveBat && n_batCD > 0)
        {
            n_batCD -= Time.deltaTime;
        }
        else if (!b_haveBat)
        {
            b_haveBat = true;
        }
    }


    public override void Initialize()
    {
        AudioManager.Instance.PlayMusic("HallowmasBG", true);
        //判断是否第一次通通过关卡模式
        if (PlayerPrefs.GetInt("firstTimePassHallowmas", 0) == 1)
        {
            go_pumpkin_dark.SetActive(false);
        }
        else
        {
            go_pumpkin_dark.SetActive(true);
        }
    }
    protected override void OnShowWindowEnd()
    {
        go_allPass.SetActive(false);
       
        // Only candles up to the unlocked index are refreshed; that candle shows it can be lit and
        // the one before it lights. For example, levelID 4 refreshes candles 0-4, shows candle 4
        // and lights candle 3.
        if (GameData.levalShowUnlockFXData != null)
        {
            int index = GameData.levalShowUnlockFXData.levelID;
            InitializeSomeCandleItems(index);
            candleItemList[index].ShowCanFireCandle();
            candleItemList[index - 1].LightFireLater();
            GameData.levalShowUnlockFXData = null;
        }
        else
        {
            InitializeCandleItems();
        }
        JudgeFirstPassAllLevel();
        OpenNoticeDialog();
 
    }

    private void InitializeCandleItems()
    {
        InitializeSomeCandleItems(levelNum);
    }

    /// <summary>
    /// Candles are created lazily: a new one for each index past the end of the list, an existing
    /// one otherwise. Every one is refreshed from the Hallowmas playerlevelMes list, which must
    /// hold at least num entries.
    /// </summary>
    private void InitializeSomeCandleItems(int num)
    {
        List<LevelData> playerDatas = UserData.playerLevelData.playerlevelMes[LevelMapType.HallowmasType];
        for (int i = 0; i < num; i++)
        {
            CandleItems candleItem;
            if (i > candleItemList.Count - 1)
            {
                GameObject itemGo = GameObject.Instantiate(itemPrefab);
                itemGo.SetActive(true);
                itemGo.transform.SetParent(parent_OBJ.transform);
                // Each candle is rotated clockwise by its index; index 3 sits at -108°.
                itemGo.transform.localEulerAngles = new Vector3(0, 0, -candleStep * i);
                candleItem = itemGo.GetComponent<CandleItems>();
                candleItemList.Add(candleItem);
            }
            else
            {
                candleItem = candleItemList[i];
            }
            candleItem.Initialize(i, playerDatas[i]);
        }
    }

    private void JudgeFirstPassAllLevel()
    {
        // When the last Hallowmas level (index 9) is passed, the all-pass sequence runs once; the
        // flag blocks repeats.
        if (UserData.playerLevelData.playerlevelMes[LevelMapType.HallowmasType][levelNum - 1].isPass && PlayerPrefs.GetInt("firstTimePassHallowmas", 0) == 0)
        {
            Debug.LogError("万圣节关卡全部通过");
            PassAllLevel();
            PlayerPrefs.SetInt("firstTimePassHallowmas", 1);
        }
    }

    public void PassAllLevel()
    {
        go_allPass.SetActive(true);
        // The dark pumpkin fades out 4 s later and the all-pass display is hidden.
        Invoke("Lightingpumpkinlamp", 4);
    }

    public void Lightingpumpkinlamp()
    {
        AnimSystem.UguiAlpha(go_pumpkin_dark, 1, 0, 1);
        go_allPass.SetActive(false);
    }

    /// <summary>
    /// Back closes the notice dialog first if it is open; otherwise it leaves the window.
    /// </summary>
    public override void Button_Exit()
    {

        if (Dialog.gameObject.activeSelf)
        {
            Dialog.Close();
        }
        else
        {
            Button_back();
        }
    }

    private void OpenNoticeDialog()
    {
        Dialog.Open();
    }

    public void Button_ClickFaceBook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
        List<LikeHallowmasAwardConfig> conf = ConfigDataManager.GetConfig<LikeHallowmasAwardConfig>();
        // After 0.8 s, the first LikeHallowmasAwardConfig entry is unlocked and a tip window
        // opens, but only if that entry is not already unlocked. An empty config does nothing.
        SetTimeout.add(0.8f, () =>
        {
            if (conf.Count > 0)
            {
                PlayerPartType ppt = (PlayerPartType)Enum.Parse(typeof(PlayerPartType), conf[0].playerPartType);
                if (Singleton<PlayerPartUnlockDataController>.Instance.IsUnlock(ppt, conf[0].id))
                {
                    return;
                }
                Singleton<PlayerPartUnlockDataController>.Instance.Unlock(ppt, conf[0].id);
                UIManager.Instance.OpenWindow<UnlockItemTipWindow>((win) =>
                {
                    UnlockCondition con = new UnlockCondition();
                    con.id = conf[0].id;
                    con.playerPartType = ppt;
                    (win as UnlockItemTipWindow).Initialize(con);
                });
            }
        });
        Debug.Log("跳转到FaceBook");
    }

    public void Button_back()
    {
        AudioManager.Instance.PlaySFX("button");

        CameraFade.Instance.FadeInToOut(0.3f, 0.2f, 0.3f,
        () =>
        {
            UIManager.Instance.HideWindow(this, () =>
            {
                GameLogicManager.instance.MainMenuMusic();
                UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
            });
        });
    }

    //头Button
    public void Button_ClickLeftHand()
    {
        // The direction flips only at the ends: above 320° the head turns back, below 200° it
        // turns forward, and in between the last direction continues. This field is shared with
        // the right head. From 330°, clicks go to 290, 250, 210 and 170, then the next click goes
        // back to 210.
        if (tr_LeftHead.localEulerAngles.z > 320)
        {
            l_headRotateDir = -1;
        }

        if (tr_LeftHead.localEulerAngles.z < 200)
        {
            l_headRotateDir = 1;
        }

        // The button stays disabled until the 0.5 s rotation ends, so clicks cannot stack
        // rotations.
        B_LeftHead.enabled = false;

        AnimSystem.Rotate(tr_LeftHead.gameObject, tr_LeftHead.localEulerAngles, tr_LeftHead.localEulerAngles + headRotateStep * l_headRotateDir, n_headAniTime, InteType.Default, RepeatType.Once, true,
            (objects) =>
            {
                B_LeftHead.enabled = true;
            });


        AudioManager.Instance.PlaySFX("skeleton");

    }

    public void Button_ClickRightHead()
    {
        // Between 188° and 300° the head turns back by 40°, and between 300° and 326° it turns
        // forward. Elsewhere it keeps the direction it shares with the left head.
        if (tr_RightHead.localEulerAngles.z>188)
        {
            if (tr_RightHead.localEulerAngles.z < 300)
            {
                l_headRotateDir = -1;
            }
        }
       
        if (tr_RightHead.localEulerAngles.z < 326)
        {
            if (tr_RightHead.localEulerAngles.z > 300)
            {
                l_headRotateDir = 1;
            }
        }

        B_RightHead.enabled = false;

        AnimSystem.Rotate(tr_RightHead.gameObject, tr_RightHead.localEulerAngles, tr_RightHead.localEulerAngles + headRotateStep * l_headRotateDir, n_headAniTime, InteType.Default, RepeatType.Once, true,
        (objects) =>
        {
            B_RightHead.enabled = true;

        });

        AudioManager.Instance.PlaySFX("skeleton");
    }

    //乌鸦
    public void Button_ClickCrow()
    {
        ani_Crow.Play("wanshengjie03");
        AudioManager.Instance.PlaySFX("cross");
    }

    //鬼
    public void Button_ClickGhost()
    {
        AudioManager.Instance.PlaySFX("ghost");
    }

    //树
    public void Button_ClickTree()
    {
        // Clicks are ignored during the cooldown. Otherwise the bat effect shows, the cooldown
        // resets to 3 s and HideBats runs 2 s later.
        if (b_haveBat)
        {
            FX_Bats.SetActive(true);
            b_haveBat = false;
            n_batCD = 3;
            Invoke("HideBats", n_batHide);
        }
    }

    private void HideBats()
    {
        FX_Bats.SetActive(false);
    }


}
