/*
 * Lays out a page of level buttons and handles unlocking the next difficulty tier. Initialize
 * reuses existing level items, creates any more it needs, and places each one on a matching
 * anchor. ShowLevelDifficult stores the tier info for an id and shows or hides the lock by
 * comparing it with the "DiffDeblocking" PlayerPrefs value. Button_deblocking opens the unlock
 * dialog, and Deblock saves the new tier and rebuilds the choice window two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SUIFW;

public class LevelTopShowItem : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> LevelShowItemList = new List<GameObject>();

    /// <summary>
    /// Anchors for the items; there must be at least as many anchors as level data entries.
    /// </summary>
    public List<RectTransform> pointList = new List<RectTransform>();

    public GameObject LevelShowItemObj;

    public GameObject Deblocking;                       //解锁按钮

    public GameObject LockFX;                           //解锁特效

    public GameLevelLock_Dialog Dialog;                //解锁提示框

    int n_nowDiff;

    int n_toDiff;

    string s_diffInfo;

    void Start()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="levelDataList"></param>
    public void Initialize(List<LevelData> levelDataList)
    {
        // Items already created are reused, and new ones are instantiated only for entries past
        // the end of the list.
        int topId = 0;
        for (int i = 0; i < levelDataList.Count; i++)
        {
            GameObject item = null;
            if (i < LevelShowItemList.Count)
            {
                item = LevelShowItemList[i];
            }
            else
            {
                item = GameObject.Instantiate<GameObject>(LevelShowItemObj);
                LevelShowItemList.Add(item);
            }

            if (item)
            {
                item.SetActive(true);
                item.transform.SetParent(pointList[i]);
                item.transform.localPosition = Vector3.zero;
                item.GetComponent<LevelShowItem>().Initialize(levelDataList[i]);
            }

            if (levelDataList[i].levelID > topId)
            {
                topId = levelDataList[i].levelID;
            }
        }
    }

    /// <summary>
    /// Finds the config whose key equals id and stores its description, the current tier and the
    /// target tier. When the stored tier (default 4) is above id, the lock is hidden; otherwise it
    /// is shown.
    /// </summary>
    public void ShowLevelDifficult(int id)
    {
        IList<LevelDifficultConfig> levelDifficultConfigs = ConfigDataManager.GetConfig<LevelDifficultConfig>();

        foreach (var conf in levelDifficultConfigs)
        {
            Deblocking.SetActive(false);
            if (conf.key == id)
            {
                s_diffInfo = conf.describe + UILangLocalManager.GetText("levelDifficult");
                n_nowDiff = id;
                n_toDiff = conf.toLevel;
                Deblocking.SetActive(true);
                break;
            }
        }
        if (PlayerPrefs.GetInt("DiffDeblocking", 4) > id)
        {
            LockFX.SetActive(false);
            Deblocking.SetActive(false);
        }
        else
        {
            LockFX.SetActive(true);
            Deblocking.SetActive(true);
        }
    }



    public void Button_deblocking()
    {
        // Tier n needs TraditionalForest level index n * 5 - 2 to be passed. For n_nowDiff 2, that
        // is index 8; a tier of 0 never opens the dialog.
        if (n_nowDiff > 0 && UserData.playerLevelData.playerlevelMes[LevelMapType.TraditionalForest][n_nowDiff * 5 - 2].isPass)
        {
            Dialog.Open(this, s_diffInfo);
        }
    }

    public void Deblock()
    {
        if (n_nowDiff > 0 && UserData.playerLevelData.playerlevelMes[LevelMapType.TraditionalForest][n_nowDiff * 5 - 2].isPass)
        {
            // Saving the target tier raises the level limit that LevelPassWindow and
            // ShowLevelDifficult read from the same key.
            PlayerPrefs.SetInt("DiffDeblocking", n_toDiff);
            LockFX.GetComponentInChildren<ParticleSystem>().startLifetime = 0;
            AnimSystem.Move(LockFX, new Vector3(0, 500, 0), 2f);
            // The window is rebuilt after the 2 s lock move finishes; Invoke finds the method by
            // its name string.
            Invoke("UpdateAllLock", 2);
        }
    }


    private void UpdateAllLock()
    {
        UIManager.Instance.GetUIWindowInCache<GameLevelChooseWindow>().Initialize();
    }
}
