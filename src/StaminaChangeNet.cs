using System;
using UnityEngine;

/// <summary>
/// Buys stamina with diamonds, and keeps the server's stamina count equal to the game's: while
/// logged in, each stamina change (EventEnum.UpdatePlayerStamina) is sent to the server.
/// </summary>
public class StaminaChangeNet : NetWorkSendReceiveBase {
    public const int BuyStaminaCode = 0x31, StaminaChangeCode = 0x35;

    /// <summary>
    /// The count that the server holds, as far as known here.
    /// </summary>
    int serverStamina = -1;

    public StaminaChangeNet() {
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStamina, (args) => {
            if (UserData.IsLoginSucess && args.Length > 0 && args[0] is int) {
                ChangeStamina((int)args[0]);
            }
        });
    }

    public override int[] MessageCodes {
        get { return new int[] { BuyStaminaCode, StaminaChangeCode }; }
    }

    /// <summary>
    /// callBack gets whether the server sold it; after it the diamonds and stamina are the
    /// server's counts.
    /// </summary>
    public void BuyStamina(int staminaNum, int costDiamondNum, Action<bool> callBack) {
        Request(NewMessage(BuyStaminaCode, "goods", staminaNum, "cost", costDiamondNum), (reply) => {
            if (reply != null && !IsOK(reply)) {
                Debug.Log("BuyStamina refused: " + GetString(reply, "error"));
            }
            if (IsOK(reply)) {
                serverStamina = GetInt(reply, "stamina");
            }
            callBack(IsOK(reply));
            if (reply != null && reply.ContainsKey("diamond")) {
                SetServerStamina(GetInt(reply, "stamina"));
            }
            TakeServerDiamonds(reply);
        });
    }

    /// <summary>
    /// Tells the server the stamina count after a change here (a run's cost, a recovery).
    /// </summary>
    public void ChangeStamina(int stamina) {
        if (stamina != serverStamina) {
            serverStamina = stamina;
            SendMessage(NewMessage(StaminaChangeCode, "stamina", stamina));
        }
    }

    /// <summary>
    /// The server's count, from a reply: the game takes it.
    /// </summary>
    public void SetServerStamina(int stamina) {
        serverStamina = stamina;
        if (stamina != UserData.Stamina) {
            MonoSingleton<StaminaChangeController>.Instance.SetStaminaNum(stamina);
        }
    }
}
