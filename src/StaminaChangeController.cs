/*
 * Keeps the player's stamina in UserData.Stamina and PlayerPrefs. Initialize reads the maximum,
 * the recovery period and the run cost from GameValueConfig and restores the saved stamina and
 * countdown; after that, Update feeds unscaled frame time to Recover. Every change goes through
 * SetStaminaNum, which saves the values and dispatches UpdatePlayerStamina. Until Initialize runs,
 * Update does nothing, and the checks compare against fields that are still zero, so
 * HaveStaminaToStartGame then returns true for any stamina of zero or more.
 */
using System.Collections.Generic;
using GALMETOR;
using UnityEngine;

/// <summary>
/// The player's stamina: a run costs some, one point comes back every recovery period up to the
/// maximum, and every change is shown through UpdatePlayerStamina;
/// the countdown to the next point is shown through UpdatePlayerStaminaRecoverTimer.
/// </summary>
public class StaminaChangeController : MonoSingleton<StaminaChangeController> {
    int maxStamina;
    int recoverTime;
    int gameCost;
    float leftTime;
    int shownSeconds = -1;
    bool isInitialized;

    public void Initialize() {
        List<GameValueConfig> conf = ConfigDataManager.GetConfig<GameValueConfig>();
        maxStamina = Utils.GetItemFromFieldValue(conf, "key", "staminaMax").value;
        recoverTime = Utils.GetItemFromFieldValue(conf, "key", "staminaRecoverTime").value;
        gameCost = Utils.GetItemFromFieldValue(conf, "key", "staminaGameCost").value;

        // With nothing saved, stamina starts full and the countdown starts at one whole period.
        UserData.Stamina = PlayerPrefs.GetInt("Stamina", maxStamina);
        leftTime = PlayerPrefs.GetFloat("StaminaLeftTime", recoverTime);
        isInitialized = true;
        SetStaminaNum(UserData.Stamina);
    }

    void Update() {
        if (isInitialized) {
            // Unscaled time keeps recovery running while Time.timeScale is zero.
            Recover(Time.unscaledDeltaTime);
        }
    }

    void Recover(float seconds) {
        // At or above the maximum, the countdown is held at a full period, so recovery starts
        // fresh once stamina drops.
        if (UserData.Stamina >= maxStamina) {
            leftTime = recoverTime;
            return;
        }
        leftTime -= seconds;
        // The loop catches up on several periods in one call. For example, with recoverTime 300
        // and leftTime 10, a 650 s step gives -640, then -340, -40 and 260: three points, each
        // saved and dispatched, and the loop stops early at the maximum.
        while (leftTime <= 0 && UserData.Stamina < maxStamina) {
            leftTime += recoverTime;
            SetStaminaNum(UserData.Stamina + 1);
        }
        // After the loop, leftTime is above zero whenever stamina is below the maximum, so
        // rounding up shows at least 1; 0.2 s left shows as 1.
        int left = Mathf.CeilToInt(leftTime);
        // The timer event fires only when the shown whole second changes, not every frame, and
        // because shownSeconds starts at -1 the first tick always fires.
        if (left != shownSeconds && UserData.Stamina < maxStamina) {
            shownSeconds = left;
            GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, Utils.GetTimeFormat(left, "00:00"));
        }
    }

    public bool HaveStaminaToStartGame() {
        return UserData.Stamina >= gameCost;
    }

    public void GameStartCostStamina() {
        // Subtracts without a floor; HaveStaminaToStartGame is the check that keeps the result at
        // zero or above.
        SetStaminaNum(UserData.Stamina - gameCost);
    }

    /// <summary>
    /// Any value is stored as given, including one above the maximum, which Recover then leaves as
    /// it is.
    /// </summary>
    public void SetStaminaNum(int stamina) {
        UserData.Stamina = stamina;
        Save();
        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerStamina, stamina);
    }

    public bool CheckGreaterMaxStaminaNumber() {
        return UserData.Stamina >= maxStamina;
    }

    /// <summary>
    /// Saving leftTime along with stamina lets Initialize resume a partial countdown, but time
    /// spent while the game was closed is not counted.
    /// </summary>
    void Save() {
        PlayerPrefs.SetInt("Stamina", UserData.Stamina);
        PlayerPrefs.SetFloat("StaminaLeftTime", leftTime);
    }

    void OnApplicationQuit() {
        Save();
    }
}
