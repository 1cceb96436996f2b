/// <summary>
/// Kinds of stage; Scenes lists the encounter sprites in the order of the first four.
/// </summary>
public enum EncounterType
{
    Enemy,
    Shop,
    Chest,
    Boss,
    Other
}
