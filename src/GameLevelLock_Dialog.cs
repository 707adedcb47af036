using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 难度解锁提示框: shown by a page of the level chooser (LevelTopShowItem.Button_deblocking) with
/// the difficulty text; confirming unlocks that page (LevelTopShowItem.Deblock), closing hides it.
/// </summary>
public class GameLevelLock_Dialog : MonoBehaviour
{
    public Text m_showInfo;                 //难度说明

    LevelTopShowItem item;

    public void Open(LevelTopShowItem item, string diffInfo)
    {
        this.item = item;
        m_showInfo.text = diffInfo;
        gameObject.SetActive(true);
    }

    public void Button_dialog_Yes()
    {
        AudioManager.Instance.PlaySFX("button");
        item.Deblock();
        gameObject.SetActive(false);
    }

    public void Button_dialog_No()
    {
        AudioManager.Instance.PlaySFX("button");
        gameObject.SetActive(false);
    }
}
