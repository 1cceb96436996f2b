/// <summary>
/// Shop item kinds; the shop built by Scenes offers MaxHealth and Arcano.
/// </summary>
public enum ItemType
{
    MaxHealth,
    Arcano,
    Equipment,
    Card
}
