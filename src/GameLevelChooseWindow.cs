/*
 * Drives the level-selection screen for the TraditionalForest map. It builds the levels into
 * header groups of five held in a reusable pool, tracks the selected LevelShowItem and scrolls the
 * list to the focused level. While the window is shown, it listens to global events for stamina,
 * diamonds, level data and top-record updates. When showing ends, it requests level data, saves it
 * locally and runs showUI, which focuses and selects a level. Selecting a level writes its map
 * data into GameData and requests its top record, and Button_playGame uses both to start the
 * mission.
 */
using System.Collections;
using System.Collections.Generic;
using GALMETOR;
using UnityEngine;
using UnityEngine.UI;

public class GameLevelChooseWindow : UIWindowBase
{
	/// <summary>
	/// Number of levels per header group built by CreateTopLevelItem; ShowPlayButton uses the same
	/// factor as a literal 5.
	/// </summary>
	private const int ItemHaveLevelCount = 5;

	public Text StaminaValue;
	public Text staminaTimer;
	public Text showDiamondNumberText;
	public Text ShowStarNumber;
	private PlayerLevelDataNet playerLevelDataNet;

	// 开始游戏按钮
	public GameObject go_PlayButton;

	private bool runOnce;

	public LevelTopPlayerInfoShow ShowTopPlayerInfoObj;

	/// <summary>
	/// Last accepted top-record message for the selected level; Button_playGame copies it into
	/// GameData.levelHighScorePlayer.
	/// </summary>
	private LevelHighScorePlayer tempLevelHighScorePlayer;

    public GameLevelChoose_Dialog Dialog;

	private LevelShowItem clickItem;

    [HideInInspector]
    public LevelShowItem chooseLevelShowItem;

    /// <summary>
    /// Filled through AddLevelShowItem; every lookup by level ID or unlock state searches this
    /// list.
    /// </summary>
    public List<LevelShowItem> allLevelShowItem = new List<LevelShowItem>();

	public Scrollbar scrollbar;

	public GameObject levelTopShowItemObj;

	public GameObject levelTopShowItem_BottomObj;

	public Transform levelTopShowItemObjParent;

	/// <summary>
	/// Header objects indexed by group: slot 0 is levelTopShowItem_BottomObj and later slots are
	/// instantiated clones that are reused on every rebuild.
	/// </summary>
	private List<GameObject> levelTopShowItemObjList = new List<GameObject>();

	// 底部播放广告
	public Text playAD_text;

	private TimerRunStript timerRun;
	public GameObject button_playAD;

	/// <summary>
	/// Star-based unlocking runs before the groups are built, so the headers get the updated lock
	/// states; the unlock dialog starts hidden.
	/// </summary>
	public override void Initialize()
	{
        UserData.playerLevelData.UnlockNextLevelUseStarNumber(LevelMapType.TraditionalForest);
		CreateTopLevelItem(UserData.playerLevelData.playerlevelMes[LevelMapType.TraditionalForest]);
        Dialog.gameObject.SetActive(false);

        UpdatePlayerStamina(UserData.Stamina);
        UpdatePlayerInfo();
    }

	/// <summary>
	/// These subscriptions pair with the removals in OnHideWindow, so the handlers only react while
	/// the window is shown.
	/// </summary>
	protected override void OnShowWindow ()
	{
		GlobalEvent.AddEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
		GlobalEvent.AddEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
		GlobalEvent.AddEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerLevelData, UpdatePlayerLevelData);
        GlobalEvent.AddEvent(EventEnum.UpdateLevelHighScorePlayer, UpdateLevelHighScorePlayer);
	}

	protected override void OnHideWindow ()
	{
		GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
		GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
		GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
		GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerLevelData, UpdatePlayerLevelData);
		GlobalEvent.RemoveEvent(EventEnum.UpdateLevelHighScorePlayer, UpdateLevelHighScorePlayer);
	}

	protected override void OnShowWindowEnd ()
	{
		// 第一次进入游戏 判断网络情况
		if (GameLogicManager.NetWorkStateCheck(true) && !runOnce)
		{
			runOnce = true;
		}

		//playerLevelData获取
		playerLevelDataNet = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
		playerLevelDataNet.GetPlayerLevelData();

        PlayerLevelDataNet net = NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
        net.GetPlayerHallowmasLevelData();

        // 本地保存一份离线数据，防止退出游戏后重头存储要玩的东西
        UserData.playerLevelData.SavePlayerLevelDataToLocal();

        showUI();
	}

	private void UpdatePlayerStamina (params object[] pars)
	{
		StaminaValue.text = pars [0].ToString();

        // When stamina is above the maximum, the recovery countdown is blanked by passing an empty
        // string.
        if (StaminaChangeController.Instance.CheckGreaterMaxStaminaNumber())
        {
            UpdatePlayerStaminaRecoverTimer(string.Empty);
        }
	}

	private void UpdatePlayerStaminaRecoverTimer (params object[] pars)
	{
        staminaTimer.text = pars[0].ToString();
	}

    // 玩家关卡数据状态的更改
    private void UpdatePlayerLevelData(params object[] pars)
    {
        // 关卡开启更新
        CreateTopLevelItem(UserData.playerLevelData.playerlevelMes[LevelMapType.TraditionalForest]);

        // levalShowUnlockFXData is a one-shot request: the item with that levelID plays the unlock
        // effect and the field is cleared, so later refreshes don't replay it.
        if (GameData.levalShowUnlockFXData != null)
        {
            GetLevelShowItem(GameData.levalShowUnlockFXData.levelID).ShowNewUnlock(1f);
            GameData.levalShowUnlockFXData = null;
        }
        showUI();
    }

    // 刷新该关卡最高记录玩家
    private void UpdateLevelHighScorePlayer(params object[] paras)
    {
        LevelHighScorePlayer msg = (LevelHighScorePlayer)paras[0];

        // A null message hides the record panel.
        if (msg == null)
        {
            ShowTopPlayerInfoObj.gameObject.SetActive(false);
            return;
        }

        // Drops records for a level other than the current choice; when nothing is chosen yet, any
        // level is accepted.
        if (chooseLevelShowItem != null && chooseLevelShowItem.levelData.levelID != msg.levelID)
        {
            return;
        }

        tempLevelHighScorePlayer = msg;

        bool isShowFx = false;
        // 判断是否是吃完关卡回到此界面的
        if (GameData.isCheckHeightResult)
        {
            // Clearing the flag here also makes later FocusTopUnlockItem calls go back to the
            // highest unlocked level instead of the level just played.
            GameData.isCheckHeightResult = false;

            // The reward effect plays only when the record holder is this user, the record is for
            // the level just finished and GameData.getTopAwardDiamond is positive.
            if (GameData.levalResultData != null && msg.id == UserData.ID && msg.levelID == GameData.levalResultData.levelID && GameData.getTopAwardDiamond > 0)
            {
                isShowFx = true;
            }
        }
        ShowTopPlayerInfoObj.gameObject.SetActive(true);
        ShowTopPlayerInfoObj.Initialize(msg,isShowFx, showDiamondNumberText);
    }

    public void showUI()
    {
		LevelShowItem temp = FocusTopUnlockItem();
        ChooseLevel(temp);

        UpdatePlayerInfo();
		// Star counter in "owned/total" form for the forest map.
		ShowStarNumber.text = UserData.playerLevelData.GetPlayerHaveStarNumber(LevelMapType.TraditionalForest)+"/"+
            UserData.playerLevelData.GetAllStarNumber(LevelMapType.TraditionalForest);

        ShowPlayButton(temp.levelData.levelID);
    }

    // 根据难度显示按钮
    public void ShowPlayButton(int levelID)
    {
        // 当玩家开启 当前序列 显示开始按钮
        if (PlayerPrefs.GetInt("DiffDeblocking", 4) * 5 > levelID)
        {
            go_PlayButton.SetActive(true);
        }
        else
        {
            go_PlayButton.SetActive(false);
        }
    }

    private void UpdatePlayerInfo (params object[] objs)
	{
        showDiamondNumberText.text = UserData.DiamondNumber.ToString();
    }


	// 开始游戏按钮
	public void Button_playGame ()
	{
		AudioManager.Instance.PlaySFX("button");

		// ChooseLevel fills levelMapModelInfo, so a level must have been chosen before starting.
		if (GameData.levelMapModelInfo == null)
		{
			Debug.LogError("地图数据为空");
			return;
		}

		// 体力不足判断
		if (!StaminaChangeController.Instance.HaveStaminaToStartGame())
		{
			// Shows the hint keyed "nosTamina" and returns before GameData is touched.
			GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "nosTamina");
			return;
		}

		// The map type and the stored top record are written before GameStart is called.
		GameData.levelMapType = LevelMapType.TraditionalForest;
		GameData.levelHighScorePlayer = tempLevelHighScorePlayer;
		GameLogicManager.instance.currentGameModel = GameModel.missionModel;
		GameLogicManager.instance.GameStart();
        // The window hides only after the fade-in; touch controls and the level timer start only
        // when no guide is starting, and the fade-out waits for resource loading.
        CameraFade.Instance.FadeIn(0.3f, delegate
        {
			UIManager.Instance.HideWindow(this, delegate
			{
                if (GuideService.getInstance().JudgeIsStartGuide() == false)
                {
                    UIManager.Instance.OpenWindow<TouchControllUIWindow>();
                    GameLogicManager.instance.StartLevelTimer();
                }

                GALMETOR.Utils.WaitForResLoad(delegate ()
                {
                    CameraFade.Instance.FadeOut(0.2f, null);
                });
            });
		});
	}

	// 开启确认面板
	public void OpenDialog(LevelShowItem item)
    {
        clickItem = item;
        Dialog.gameObject.SetActive(true);
		Dialog.Initialize(item);
    }

    public void Button_back()
    {
		AudioManager.Instance.PlaySFX ("button");
		CameraFade.Instance.FadeInToOut (0.3f, 0.2f, 0.3f, delegate {
			UIManager.Instance.HideWindow (this, delegate {
				UIManager.Instance.OpenWindow<ShowPlayModelWindow> ();
			});
		});
    }

    public override void Button_Exit()
    {
        // Exit first closes an open unlock dialog; otherwise it goes back only when this is the
        // sole shown window, so it does nothing while another window is open.
        if (Dialog.gameObject.activeSelf)
        {
            Dialog.Button_dialog_No();
        }
        else
        {
            if (UIManager.Instance.GetAllShowWindowInCache().Length == 1)
            {
                Button_back();
            }
        }
    }

    //////////////////////////////////
    /// 关卡item选择逻辑-----BEGIN///
    ////////////////////////////////

    public void ChooseLevel(LevelShowItem chooseLevelShowItem)
    {
        // The record panel stays hidden after a selection change until UpdateLevelHighScorePlayer
        // accepts a record for the new level.
        if (this.chooseLevelShowItem != chooseLevelShowItem)
        {
            ShowTopPlayerInfoObj.gameObject.SetActive(false);
        }

        // 取消关卡选择的关卡
        if (this.chooseLevelShowItem)
        {
            this.chooseLevelShowItem.CancelChoose();
        }

        // Null only deselects the current item and stops before any GameData write or network
        // request.
        if (chooseLevelShowItem == null)
        {
            return;
        }
        // 选择关卡
        this.chooseLevelShowItem = chooseLevelShowItem;
        this.chooseLevelShowItem.Choose();

        // 填入选择关卡数据
        GameData.levelMapModelInfo = LevelMapController.Instance.GetMapLevelData(LevelMapType.TraditionalForest, chooseLevelShowItem.levelData.levelID);

        // 获取该关卡最高记录玩家
        PlayerLevelDataNet net = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
        net.GetPlayerLevelTopOwnerData(chooseLevelShowItem.levelData.levelID);

    }

    public void AddLevelShowItem(LevelShowItem item)
    {
        // Duplicate registrations are ignored.
        if (allLevelShowItem.Contains(item) == false)
        {
            allLevelShowItem.Add(item);
        }
    }

    // 得到最顶级解锁的关卡
    public LevelShowItem GetUnlockTopLevel()
    {
        // Because the search starts at 0, items with negative IDs are never picked, and with >= a
        // later item with an equal ID wins; the result is null when nothing is unlocked.
        int tempLevel = 0;

        LevelShowItem outPut = null;
        for (int i = 0; i < allLevelShowItem.Count; i++)
        {
            if (allLevelShowItem[i].levelData.isLock == false && allLevelShowItem[i].levelData.levelID >= tempLevel)
            {
                tempLevel = allLevelShowItem[i].levelData.levelID;
                outPut = allLevelShowItem[i];
            }
        }
        return outPut;
    }
    // 得到最顶级解锁的关卡
    public LevelShowItem GetLevelShowItem(int levelID)
    {
        // The last item with a matching levelID wins; the result is null when none matches.
        LevelShowItem outPut = null;
        for (int i = 0; i < allLevelShowItem.Count; i++)
        {
            if (allLevelShowItem[i].levelData.levelID ==levelID)
            {
                outPut = allLevelShowItem[i];
            }
        }
        return outPut;
    }


    public LevelShowItem FocusTopUnlockItem()
    {
        LevelShowItem outPut = GetUnlockTopLevel();

        // 考虑重新挑战情况
        if (GameData.isCheckHeightResult && GameData.levelMapType == LevelMapType.TraditionalForest)
        {
            // After returning from a forest level, focuses the level just played instead of the
            // highest unlocked one.
            outPut = GetLevelShowItem(GameData.levelMapModelInfo.mapID);
        }

        // Scrolling starts only if an item was found; the item is returned either way, null
        // included.
        if (outPut)
        {
            StartCoroutine(ShowOnUnlockItem(outPut.levelData.levelID));
        }

        return outPut;
    }

    /// <summary>
    /// index is a level ID, used as the position among the forest levels.
    /// </summary>
    IEnumerator ShowOnUnlockItem(int index)
    {
        // The scrollbar is set only at the end of the current frame.
        yield return new WaitForEndOfFrame();

        float temp = 0;
        int count = UserData.playerLevelData.playerlevelMes[LevelMapType.TraditionalForest].Count;
        // Uses three bands with different offsets: the first third subtracts 0.5, the middle third
        // adds 1 and the last adds 1.5, then the sum is divided by the count. With 30 levels, ID 5
        // gives 4.5/30 = 0.15 and ID 25 gives 26.5/30 ≈ 0.88.
        if (index <= count / 3)
        {
            temp = index * 1f - 0.5f;
        }
        else if (index > count / 3 && index <= count * 2 / 3)
        {
            temp = index * 1f + 1f;
        }
        else
        {
            temp = index * 1f + 1.5f;
        }

        float value = (temp) / (count);
        // Keeps the value in the scrollbar's 0..1 range; for example, ID 0 with 30 levels gives
        // -0.5/30, which becomes 0.
        value = Mathf.Clamp01(value);

        scrollbar.value = value;
    }

    ////////////////////////////////
    /// 关卡item选择逻辑------END///
    //////////////////////////////
    public void CreateTopLevelItem(List<LevelData> playerlevelMes)
    {
        // With 23 levels, fullGroupCount is 4: the bottom header gets levels 0-4, the loop fills
        // slots 1-3 with 5-9, 10-14 and 15-19, and the remainder block puts 20-22 in slot 4.
        int allCount = playerlevelMes.Count;
        int fullGroupCount = allCount / ItemHaveLevelCount;

        levelTopShowItem_BottomObj.SetActive(true);
        LevelTopShowItem bottomItem = levelTopShowItem_BottomObj.GetComponent<LevelTopShowItem>();
        // With fewer than five levels, the bottom header takes them all and no other group is
        // built; the bottom header is refreshed on every call.
        bottomItem.Initialize(playerlevelMes.GetRange(0, (fullGroupCount > 0) ? ItemHaveLevelCount : playerlevelMes.Count));
        // Only on the first call does the bottom header enter the pool and get difficulty 1, which
        // keeps it at slot 0 so group index i maps to pool slot i.
        if (levelTopShowItemObjList.Count == 0)
        {
            levelTopShowItemObjList.Add(levelTopShowItem_BottomObj);

            levelTopShowItem_BottomObj.GetComponent<LevelTopShowItem>().ShowLevelDifficult(1);
        }

        for (int i = 1; i < fullGroupCount; i++)
        {
            CreateLevelTopShowItem(i, playerlevelMes.GetRange(i * ItemHaveLevelCount, ItemHaveLevelCount));
        }

        // A remainder group is built only when at least one full group exists, since below five
        // levels the bottom header already holds every level.
        if (fullGroupCount > 0 && allCount % ItemHaveLevelCount > 0)
        {
            CreateLevelTopShowItem(fullGroupCount, playerlevelMes.GetRange(fullGroupCount * ItemHaveLevelCount, allCount % ItemHaveLevelCount));
        }
    }

    private void CreateLevelTopShowItem(int index, List<LevelData> datas)
    {
        GameObject createTopLevel = null;
        // Reuses the pooled header for an existing index; otherwise it instantiates a clone and
        // appends it, and because indices arrive in ascending order the clone lands at slot index.
        if (index >= levelTopShowItemObjList.Count)
        {
            createTopLevel = Instantiate(levelTopShowItemObj);
            levelTopShowItemObjList.Add(createTopLevel);
        }
        else
        {
            createTopLevel = levelTopShowItemObjList[index];
        }
        createTopLevel.SetActive(true);
        createTopLevel.transform.SetParent(levelTopShowItemObjParent);
        createTopLevel.GetComponent<LevelTopShowItem>().Initialize(datas);
        // The group index doubles as the difficulty passed to the header.
        createTopLevel.GetComponent<LevelTopShowItem>().ShowLevelDifficult(index);
    }

    public void Button_Stamina()
    {
        AudioManager.Instance.PlaySFX("button");

		// The store opens only when the network check returns true.
		if (GameLogicManager.NetWorkStateCheck (true)) {
			UIManager.Instance.OpenWindow<StaminaStoreWindow> ();
		}
    }

    public void Button_playAD()
    {
        AudioManager.Instance.PlaySFX("button");

        if (GameLogicManager.NetWorkStateCheck (true)) {
			ADManager.PlayAD ();
		}
    }

    public void Button_DiamondShop()
    {
        AudioManager.Instance.PlaySFX("button");

		DiamondStoreWindow.OpenDiamondStore ();
    }

	public void Button_hallowmasLevel()
	{
		AudioManager.Instance.PlaySFX("button");

		// The window switch happens inside the fade callback, once the screen is covered.
		CameraFade.Instance.FadeInToOut(0.4f, 0.45f, 0.5f, delegate
			{
				UIManager.Instance.HideWindow(this, null, false);
				UIManager.Instance.OpenWindow<HallowmasWindow>();
			});
	}


	protected override void OnUpdate ()
	{
		// Runs every frame: the ad button shows the integer part of the remaining cooldown via
		// GetTimeFormat, or "free" when no cooldown runs.
		if (ADManager.isCooding)
		{
			playAD_text.text = GALMETOR.Utils.GetTimeFormat((int)ADManager.timer.LeftCountTime, "00:00");
		}
		else
		{
			playAD_text.text = "free";
		}
	}
}
