/*
 * Shows one level button on the level choice screen and keeps it in one of three states: locked,
 * unlocked but not passed, or passed. Each item registers with the cached GameLevelChooseWindow
 * when it is initialized and calls back into that window to choose the level, open the unlock
 * dialog and show the play button. ShowNewUnlock plays an animation that moves the item from
 * locked to unlocked and selects it again if it was selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SUIFW;

public class LevelShowItem : MonoBehaviour
{
    GameLevelChooseWindow levelChooseWindow;

    public Text levelNum;                   //关卡数字
    public GameObject levelState_lock;             //未解锁按钮
    public GameObject levelState_unlock;           //已解锁，未通过按钮
    public GameObject levelState_pass;             //通过按钮
    public GameObject levelState_firstUnlockEffect;//刚刚解锁时播放的动画
    public GameObject Button_choose_FX;             //选中特效

    public List<Image> starList = new List<Image>();//显示星星

    private GameObject fx_sjs01;
    private GameObject fx_sjs02;
    private GameObject fx_sjs03;
    private GameObject fx_sjs05;
    private GameObject fx_sjs04;

    [HideInInspector]
    public LevelData levelData;

    private bool isChoose;//是否被选中

    void Awake()
    {
        // The choice window must already be in the UI cache when this item wakes, because every
        // later call goes through this reference.
        levelChooseWindow = UIManager.Instance.GetUIWindowInCache<GameLevelChooseWindow>();

        // Each effect is created once under the state object it belongs to, so showing or hiding
        // that state object also shows or hides its effect.
        if (fx_sjs03 == null)
        {
            fx_sjs03 = GetInstanceObject.GetInstance(levelState_lock.gameObject, "fx_sjs03");
        }
        if (fx_sjs05 == null)
        {
            fx_sjs05 = GetInstanceObject.GetInstance(levelState_unlock.gameObject, "fx_sjs05");
        }

        if (fx_sjs01 == null)
        {
            fx_sjs01 = GetInstanceObject.GetInstance(levelState_pass.gameObject, "fx_sjs01");
        }

        if (fx_sjs02 == null)
        {
            fx_sjs02 = GetInstanceObject.GetInstance(levelState_firstUnlockEffect, "fx_sjs02");
        }

        if (fx_sjs04 == null)
        {
            fx_sjs04 = GetInstanceObject.GetInstance(Button_choose_FX, "fx_sjs04");
        }
    }

    public void Initialize(LevelData levelData)
    {
        this.levelData = levelData;
        levelState_firstUnlockEffect.SetActive(false);
        // Level IDs start at 0, so the label shows ID + 1: level ID 0 is displayed as "1".
        levelNum.text = (levelData.levelID + 1).ToString();
        SetStar(levelData.getStarNum);
        // Locked is checked first, so a locked level shows as locked even if its data is also
        // marked passed.
        if (levelData.isLock)
        {
            levelState_lock.gameObject.SetActive(true);
            levelState_unlock.gameObject.SetActive(false);
            levelState_pass.gameObject.SetActive(false);
        }
        else if (!levelData.isPass)
        {
            levelState_lock.gameObject.SetActive(false);
            levelState_unlock.gameObject.SetActive(true);
            levelState_pass.gameObject.SetActive(false);
        }
        else
        {
            levelState_lock.gameObject.SetActive(false);
            levelState_unlock.gameObject.SetActive(false);
            levelState_pass.gameObject.SetActive(true);
        }

        // Registers the item each time it is initialized, so the window can reach it later through
        // ChooseLevel and GetUnlockTopLevel.
        levelChooseWindow.AddLevelShowItem(this);
    }

    /// <summary>
    /// 自动解锁关卡（延时：delay）
    /// </summary>
    public void ShowNewUnlock(float delay)
    {
        // isChoose is read now and passed in because the coroutine calls CancelChoose first, which
        // clears it.
        StartCoroutine(ShowNewUnlockIE(delay, isChoose));
    }
    /// <summary>
    /// Hides all states, waits for delay, plays the unlock effect for 0.35 s, switches to the
    /// unlocked state, then 0.3 s later selects the item again if it was selected.
    /// </summary>
    private IEnumerator ShowNewUnlockIE(float delay, bool choose)
    {
        CancelChoose();

        levelState_lock.gameObject.SetActive(false);
        levelState_unlock.gameObject.SetActive(false);
        levelState_pass.gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);

        levelState_firstUnlockEffect.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        levelState_lock.gameObject.SetActive(false);
        levelState_unlock.gameObject.SetActive(true);
        levelState_pass.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        //动画结束后，如果是被选中状态的关卡，重新选中
        if (choose)
        {
            levelChooseWindow.ChooseLevel(this);
        }
    }

    public void Button_choose()
    {
        AudioManager.Instance.PlaySFX("button");

        //解锁的话刚解锁的要另外显示
        LevelShowItem lastUnlockTopLevel = levelChooseWindow.GetUnlockTopLevel();

        if (!levelData.isLock)
        {
            //选择关卡
            levelChooseWindow.ChooseLevel(this);
        }

        if (levelData.isLock)
        {
            //已通过的最大关卡若是这个关卡的前一个关卡，则可以弹出解锁弹窗
            if (lastUnlockTopLevel.levelData.isPass &&
                lastUnlockTopLevel.levelData.levelID + 1 == levelData.levelID)
            {
                levelChooseWindow.OpenDialog(this);
            }
        }


        // The play button update runs for locked and unlocked items alike, using this item's level
        // ID.
        UIManager.Instance.GetUIWindowInCache<GameLevelChooseWindow>().ShowPlayButton(levelData.levelID);
    }

    public void Choose()
    {
        isChoose = true;
        Button_choose_FX.SetActive(true);
    }

    public void CancelChoose()
    {
        isChoose = false;
        Button_choose_FX.SetActive(false);
    }

    //显示星星
    private void SetStar(int num)
    {
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].gameObject.SetActive(true);
        }

        if (num >= starList.Count)
        {
            return;
        }

        for (int i = num; i < starList.Count; i++)
        {
            starList[i].gameObject.SetActive(false);
        }
    }
}
