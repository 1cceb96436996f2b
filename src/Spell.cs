using UnityEngine;

public class Spell : ScriptableObject
{
    /// <summary>
    /// The gesture keys; keys[0] also names the spell's pool in ObjectPooler.
    /// </summary>
    public string[] keys;
}
