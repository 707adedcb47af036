/// <summary>
/// State of the chasing monster.
/// </summary>
public enum MonsterState {
    ready,
    countDown,
    Normal,
    BeforeMadRun,
    MadRun,
}
