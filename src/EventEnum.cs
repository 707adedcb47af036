/// <summary>
/// Ids of the game's events sent through GlobalEvent.
/// </summary>
public enum EventEnum {
    /// <summary>
    /// Values count up from 0 in declaration order, so inserting an entry renumbers all later ones.
    /// Json.Serialize writes an enum as that number.
    /// </summary>
    GameStart,
    backToMainMenu,
    waitResurgence,
    PlayerResurgence,

    ShowLoadingDialog,
    ShowSmallHintDialog,
    downLoadProgress,

    LoginSucess,
    ShareSuccess,

    UpdatePlayerInfo,
    UpdatePlayerStamina,
    UpdatePlayerStaminaRecoverTimer,
    UpdatePlayerLevelData,
    UpdateLevelHighScorePlayer,
    UpdatePlayerScore,
    UpdateAddFriendCharacter,
    RecordFileReceiveSuccess,

    ShowMonstorTips,
    MonstorMadRunStart,
    MonstorMadRunEnd,
    MoreCoinEnd,
    MagnetEnd,
    ItemCollectInfo,
    GuideTouchUICommand,
}
