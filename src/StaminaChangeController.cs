/// <summary>
/// The player's stamina: its cost per run and its recovery over time.
/// </summary>
public class StaminaChangeController : MonoSingleton<StaminaChangeController> {
    public void Initialize() {
    }

    public bool HaveStaminaToStartGame() {
        return false;
    }

    public void GameStartCostStamina() {
    }

    public void SetStaminaNum(int stamina) {
    }

    /// <summary>
    /// True when the stamina is at or over the maximum, so none is recovering.
    /// </summary>
    public bool CheckGreaterMaxStaminaNumber() {
        return false;
    }
}
