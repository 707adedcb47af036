/// <summary>
/// Mode of the current run. endlessModel is the default.
/// </summary>
public enum GameModel {
    endlessModel,
    missionModel,
    playRecord_endless,     // replay of an endless run
    playRecord_mission,     // replay of a level run
    PVPModel,
    multiplayer,
    SingleModel,
}
