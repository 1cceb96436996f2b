/// <summary>
/// Music states, as many as the five clips Scenes gives MusicManager.
/// </summary>
public enum MusicState
{
    Map,
    Encounter,
    Shop,
    Chest,
    FinalBoss
}
