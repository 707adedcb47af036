/*
 * Drives one level button on the candle-themed level map, whose levels are looked up under
 * LevelMapType.HallowmasType. Initialize picks one of three looks from LevelData: a lit candle for
 * a passed level, an unlit clickable candle for an open level, or a gray unclickable candle for a
 * locked one. LightFireLater and ShowCanFireCandle change that look afterwards by lighting the
 * flame or fading the gray candle away. A click checks stamina, stores this level's map data in
 * GameData, starts the game, and then swaps windows behind a camera fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class CandleItems : MonoBehaviour {

    public GameObject go_show;
    public GameObject go_grayCandle;
    public Image I_show;
    public Button B_click;
    public GameObject go_fireFX;
    public bool readyLight;

    private int n_levelID;

    /// <summary>
    /// The rotations, scale, button and gray candle are reset before branching, so a reused item
    /// does not keep the look it had for an earlier level.
    /// </summary>
    public void Initialize(int id, LevelData levelData)
    {
        go_show.transform.eulerAngles = Vector3.zero;
        go_grayCandle.transform.eulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        n_levelID = id;
        B_click.enabled = true;
        go_grayCandle.SetActive(false);
        if (levelData.isPass)
        {
            // While readyLight is set, the flame is left as it already is, so LightFireLater can
            // light it later and clear readyLight.
            if (!readyLight)
            {
                go_fireFX.SetActive(true);
                B_click.enabled = true;
                go_grayCandle.SetActive(false);
            }
        }
        else if (!levelData.isPass && !levelData.isLock)
        {
            //可以挑战的状态
            go_fireFX.SetActive(false);
            B_click.enabled = true;
            go_grayCandle.SetActive(false);
        }
        else
        {
            //灰烬状态
            go_fireFX.SetActive(false);
            B_click.enabled = false;
            go_grayCandle.SetActive(true);
        }
    }

    public void LightFireLater()
    {
        // Invoke finds LightFire by its name string, so renaming that method stops the delayed
        // lighting without a compile error.
        Invoke("LightFire", 1f);
    }

    void LightFire()
    {
        AudioManager.Instance.PlaySFX("smallFire", -1f, 1f, false);
        go_fireFX.SetActive(true);
        readyLight = false;
    }

    public void ShowCanFireCandle()
    {
        // The completion callback hides the gray candle and turns the click back on, which
        // Initialize turned off for a locked level.
        AnimSystem.UguiAlpha(go_grayCandle, 1f, 0f, 3f, InteType.Default, true,(o)=> { go_grayCandle.SetActive(false); B_click.enabled = true; });
    }

    public void Button_ClickLevel()
    {
        AudioManager.Instance.PlaySFX("button", -1f, 1f, false);
        Debug.Log("点击关卡" + n_levelID);
        // The stamina check comes before any game state changes, so a refusal only shows the hint.
        if (MonoSingleton<StaminaChangeController>.Instance.HaveStaminaToStartGame() == false)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "nosTamina");
            return;
        }

        GameData.levelMapModelInfo = LevelMapController.Instance.GetMapLevelData(LevelMapType.HallowmasType, this.n_levelID);
        GameData.levelMapType = LevelMapType.HallowmasType;
        GameLogicManager.instance.currentGameModel = GameModel.missionModel;
        GameLogicManager.instance.GameStart();
        CameraFade.Instance.FadeIn(0.3f, () =>
        {
            UIManager.Instance.HideWindow("HallowmasWindow", null, false);
            UIManager.Instance.OpenWindow<TouchControllUIWindow>();

            // The level timer starts only after resources load and the fade-out begins, not during
            // the fade-in.
            GALMETOR.Utils.WaitForResLoad(() =>
            {
                CameraFade.Instance.FadeOut(0.2f, null);
                GameLogicManager.instance.StartLevelTimer();
            });

        });
    }
}
