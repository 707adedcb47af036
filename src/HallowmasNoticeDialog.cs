/*
 * Builds and animates the Hallowmas reward notice panel. Awake hides the panel, sets the localized
 * title and creates one icon item for each ShowHallowmasAwardConfig entry, looking each one up in
 * the config table for its part type. Open plays the open animation at most once per component
 * lifetime, and Close plays it in reverse.
 */
using System;
using System.Collections.Generic;
using GALMETOR;
using UnityEngine;
using UnityEngine.UI;

public class HallowmasNoticeDialog : MonoBehaviour
{

    public GameObject itemObj;
    public Transform itemParent;

    public Text s_Title;

    private float n_toColor = 1f;
    /// <summary>
    /// Start and end positions and sizes that AniUIOpen01 uses for the slide-in.
    /// </summary>
    private Vector3 v3_bgFrom = new Vector3(1300, 15);
    private Vector3 v3_bgTo = new Vector3(0, 15);
    private Vector2 v2_sizeFrom = new Vector2(100, -635);
    private Vector2 v2_sizeTo = new Vector2(100, -429);
    public AniUIOpen01 aniUI;

    public GameObject go_black;
    public GameObject go_lightBG;
    public GameObject go_Mask;
    public GameObject go_closeButton;
    /// <summary>
    /// Never reset, so any later Open call does nothing, even after Close.
    /// </summary>
    private bool b_opened = false;

    private List<PlayerHeadIconConfig> headconfs = new List<PlayerHeadIconConfig>();
    private List<PlayerSkinInfoConfig> skinConfs = new List<PlayerSkinInfoConfig>();
    private List<PlayerTrailInfoConfig> trailConfs = new List<PlayerTrailInfoConfig>();

    private void Awake()
    {
        gameObject.SetActive(false);
        go_closeButton.SetActive(false);
        s_Title.text = UILangLocalManager.GetText("hallowmasDialogTitle");

        List<ShowHallowmasAwardConfig> values = ConfigDataManager.GetConfig<ShowHallowmasAwardConfig>();
        for (int i = 0; i < values.Count; i++)
        {
            GameObject go = Instantiate(itemObj);
            go.transform.SetParent(itemParent);
            go.SetActive(true);
            HallowmasNoticeItem it = go.GetComponent<HallowmasNoticeItem>();
            // Enum.Parse reads the part type by name. A name not in PlayerPartType throws, and the
            // remaining items are not built.
            PlayerPartType ppt = (PlayerPartType)Enum.Parse(typeof(PlayerPartType), values[i].playerPartType);
            // Only head, role skin and trail parts get an icon; an item of any other type is
            // created but never has Init called.
            if (ppt == PlayerPartType.Head)
            {
                List<PlayerHeadIconConfig> headdatas = ConfigDataManager.GetConfig<PlayerHeadIconConfig>();
                // The award's id is matched as a string against each table's "id" field.
                PlayerHeadIconConfig headdata = Utils.GetItemFromFieldValue<PlayerHeadIconConfig>(headdatas, "id", values[i].id.ToString());
                it.Init(headdata);
            }
            else if (ppt == PlayerPartType.RoleSkin)
            {
                List<PlayerSkinInfoConfig> skindatas = ConfigDataManager.GetConfig<PlayerSkinInfoConfig>();
                PlayerSkinInfoConfig skindata = Utils.GetItemFromFieldValue<PlayerSkinInfoConfig>(skindatas, "id", values[i].id.ToString());
                it.Init(skindata);
            }
            else if (ppt == PlayerPartType.TrailEffect)
            {
                List<PlayerTrailInfoConfig> traildatas = ConfigDataManager.GetConfig<PlayerTrailInfoConfig>();
                PlayerTrailInfoConfig traildata = Utils.GetItemFromFieldValue<PlayerTrailInfoConfig>(traildatas, "id", values[i].id.ToString());
                it.Init(traildata);
            }
        }
    }

    public void Open()
    {
        if (!b_opened)
        {
            gameObject.SetActive(true);
            b_opened = true;
            // A new animator replaces any one set in the inspector and is given the fields above.
            aniUI = new AniUIOpen01();
            aniUI.Initialize(go_black, n_toColor,
                         go_lightBG, v3_bgFrom, v3_bgTo,
                             v2_sizeFrom, v2_sizeTo,
                         go_Mask, go_closeButton);
            // The close button appears only after the open animation finishes, so it cannot be
            // pressed mid-animation.
            aniUI.OpenAni((o) =>
                          {
                              go_closeButton.SetActive(true);
                          });
        }
    }

    public void Close()
    {
        // The button is hidden first so it can't be pressed again during the close animation; the
        // panel deactivates when the animation ends.
        go_closeButton.SetActive(false);
        aniUI.CloseAni((o) =>
        {
            gameObject.SetActive(false);
        });
    }
}
