/*
 * Fills the unlock tip for one UnlockCondition. The part's id is looked up in the config for its
 * part type to find an icon path, and the name text is set to the part type and id. The icon is
 * then loaded asynchronously and shown only once a texture arrives.
 */
using GALMETOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that a part (head icon, role skin or trail) has been unlocked, with its icon.
/// </summary>
public class UnlockItemTipWindow : UIWindowBase {
    public Text nameText;
    public Image icon;

    public void Initialize(UnlockCondition condition) {
        string id = condition.id.ToString();
        string iconPath = null;
        if (condition.playerPartType == PlayerPartType.Head) {
            // The id is matched as text against the config's id field, and a missing entry leaves
            // iconPath null.
            PlayerHeadIconConfig conf = Utils.GetItemFromFieldValue(ConfigDataManager.GetConfig<PlayerHeadIconConfig>(), "id", id);
            iconPath = conf != null ? conf.iconPath : null;
        } else if (condition.playerPartType == PlayerPartType.RoleSkin) {
            PlayerSkinInfoConfig conf = Utils.GetItemFromFieldValue(ConfigDataManager.GetConfig<PlayerSkinInfoConfig>(), "id", id);
            iconPath = conf != null ? conf.iconPath : null;
        } else {
            // Any part type other than Head and RoleSkin is looked up as a trail.
            PlayerTrailInfoConfig conf = Utils.GetItemFromFieldValue(ConfigDataManager.GetConfig<PlayerTrailInfoConfig>(), "id", id);
            iconPath = conf != null ? conf.iconPath : null;
        }
        nameText.text = condition.playerPartType + " " + id;
        // The icon is hidden first, so a reused window never shows the previous part's icon while
        // loading, and stays hidden if no path or texture is found.
        icon.gameObject.SetActive(false);
        if (iconPath != null) {
            ResourcesManager.Instance.LoadResourcesDataAsync(iconPath, (data) => {
                Texture2D texture = data.MemoryData as Texture2D;
                if (texture != null) {
                    // The sprite covers the whole texture with a centred pivot.
                    icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    icon.gameObject.SetActive(true);
                }
            });
        }
    }
}
