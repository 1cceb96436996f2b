/// <summary>
/// Holds one column's encounters in a fixed-size array whose slots start null.
/// </summary>
public class EncounterColumn
{
    public Encounter[] encountersInColumn;

    public EncounterColumn(int size)
    {
        encountersInColumn = new Encounter[size];
    }
}
