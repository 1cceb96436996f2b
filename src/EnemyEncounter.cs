/*
 * Names one group of enemy prefabs; a prefab listed twice spawns twice.
 */
using UnityEngine;

[System.Serializable]
public class EnemyEncounter
{
    public string key;
    public GameObject[] enemies;
}
