/*
 * Shows the player's social friends as rows under content. Once the window is shown and connected,
 * it asks ShareSDKController for a page of friends, and each UpdateAddFriendCharacter event
 * rebuilds the rows from the list it carries.
 */
using UnityEngine;
using System.Collections.Generic;
using GALMETOR;

public class AddFriendWindow : UIWindowBase
{
    public Transform content;
    public GameObject item;

    List<CharacterDataItem> dataList;
    private List<GameObject> uiItem = new List<GameObject>();

    /// <summary>
    /// Subscribes on every show and unsubscribes on every hide, so only a shown window gets list
    /// updates.
    /// </summary>
    protected override void OnShowWindow()
    {
        GlobalEvent.AddEvent(EventEnum.UpdateAddFriendCharacter, UpdateAddFriendCharacter);
    }

    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.UpdateAddFriendCharacter, UpdateAddFriendCharacter);
    }

    protected override void OnShowWindowEnd()
    {
        // GetFriendList returns -1 without sending a request when no platform is authorized, so no
        // rows appear then.
        if(NetworkManager.Instance.networkState == NetworkState.ConnectSucess)
            ShareSDKController.Instance.GetFriendList(15, 0);
    }
    
    private void UpdateAddFriendCharacter(params object[] lists)
    {
        // A null or non-list first argument stops here and leaves the current rows in place.
        dataList = lists[0] as List<CharacterDataItem>;
        if(dataList == null)
        { 
            return;
        }

        ClearItems();
        for(int i = 0; i < dataList.Count; i++)
        {
            // The clone copies the template's active state, so it is activated explicitly.
            GameObject g = Instantiate(item);
            g.SetActive(true);
            AddFriendCharacterItem addFriendCharacterItem = g.GetComponent<AddFriendCharacterItem>();
            addFriendCharacterItem.Initialize(dataList[i].nickName,dataList[i].headIcon);
            g.transform.SetParent(content);
            uiItem.Add(g);
        }
    }

    private void ClearItems()
    {
        for(int i = 0; i < uiItem.Count; i++)
        {
            Destroy(uiItem[i]);
        }
        uiItem.Clear();
    }

    public void Button_share()
    {
        AudioManager.Instance.PlaySFX("button");
    }
}
