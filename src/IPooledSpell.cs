/// <summary>
/// Implemented by pooled particles; OnObjectSpawn hands them the spell they now stand for.
/// </summary>
public interface IPooledSpell
{
    void OnObjectSpawn(Spell spell);
}
