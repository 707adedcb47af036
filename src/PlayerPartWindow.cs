using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window that lists the head icons or roles to choose from: one item per config row, made once;
/// each open shows which are locked and which one is in use.
/// </summary>
public abstract class PlayerPartWindow : UIWindowBase {
    public GameObject itemPrefab;   // an item: PlayerPartItem, Button, images "Icon", "Choose" and "Lock"
    public Transform parent;

    List<PlayerPartItem> itemList = new List<PlayerPartItem>();

    protected PlayerPartItem AddItem(int id) {
        PlayerPartItem item = Instantiate(itemPrefab, parent).GetComponent<PlayerPartItem>();
        item.gameObject.SetActive(true);
        item.id = id;
        itemList.Add(item);
        return item;
    }

    protected void ShowItems(PlayerPartType type, int useID) {
        foreach (PlayerPartItem item in itemList) {
            item.Initialize(type, useID, this);
        }
    }

    /// <summary>
    /// An unlocked item was clicked.
    /// </summary>
    public abstract void ChooseItem(int id);
}
