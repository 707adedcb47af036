/*
 * Confirms unlocking a forest level with diamonds. Initialize shows owned versus required stars
 * and prices the missing stars, and Button_dialog_Yes unlocks through UserData, charges through
 * GameLogicManager, refreshes the clicked item and refocuses the level list.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLevelChoose_Dialog : MonoBehaviour 
{
    public Text m_showStars;
    public Text m_costDiamondNum;

	GameLevelChooseWindow win;
	LevelShowItem clickItem;

	int costDiamontNum;

	// Use this for initialization
	void Start () 
	{
		// Looked up when the dialog first becomes active; Button_dialog_Yes uses it to refocus the
		// level list.
		win = UIManager.Instance.GetUIWindowInCache<GameLevelChooseWindow> ();
	}
	
	public void Initialize(LevelShowItem clickItem)
	{
		this.clickItem = clickItem;
        MapModelInfo info = LevelMapController.Instance.GetMapLevelData(LevelMapType.TraditionalForest, clickItem.levelData.levelID);

        m_showStars.text = "<color=red>" + UserData.playerLevelData.GetPlayerHaveStarNumber(LevelMapType.TraditionalForest) + "</color>/" + info.unLockStarNumber;

        // Two diamonds per missing star: with 30 stars required and 24 owned, the cost is 12.
        costDiamontNum = (info.unLockStarNumber - UserData.playerLevelData.GetPlayerHaveStarNumber(LevelMapType.TraditionalForest)) * 2;
        m_costDiamondNum.text = "X" + costDiamontNum;
    }

    public void Button_dialog_Yes()
	{
        AudioManager.Instance.PlaySFX("button");
		// 钻石足够开启关卡
		if (UserData.DiamondNumber >= costDiamontNum)
		{
			// The unlock is attempted first; a null result means nothing was unlocked, so no
			// diamonds are charged.
			LevelData unLockLevel = UserData.playerLevelData.UnlockNextLevelUseDiamond(LevelMapType.TraditionalForest, costDiamontNum);
			if(unLockLevel!=null)
			{
				// 解锁成功后才扣除钻石
				GameLogicManager.instance.UnlockLevelUseDiamond(clickItem.levelData.levelID,costDiamontNum);
				UserData.playerLevelData.SavePlayerLevelDataToLocal();
				clickItem.Initialize(unLockLevel);
				clickItem.ShowNewUnlock(0.5f);
				win.FocusTopUnlockItem();

			}
			else
			{
					GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "unlockLevelFail");
			}
		}
		else
		{
			GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "noDiamond");
		}
		
		// The dialog closes after every outcome, whether it succeeded or showed a hint.
		this.gameObject.SetActive(false);
	}

	public void Button_dialog_No()
	{
		AudioManager.Instance.PlaySFX("button");
		gameObject.SetActive(false);
	}

}
