using System;

/// <summary>
/// Buys stamina with diamonds.
/// </summary>
public class StaminaChangeNet : NetWorkSendReceiveBase {
    public void BuyStamina(int staminaNum, int costDiamondNum, Action<bool> callBack) {
    }
}
