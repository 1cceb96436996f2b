/*
 * Clears the previous fight's spawned enemies, then spawns copies of either the encounter's custom
 * group or a random one under enemiesParent.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    [SerializeField] List<EnemyEncounter> enemyEncounters;
    [SerializeField] Transform enemiesParent;

    List<GameObject> enemies = new List<GameObject>();

    public void GenerateEncounter(Encounter encounter)
    {
        foreach (GameObject enemy in enemies)
        {
            Destroy(enemy);
        }
        enemies.Clear();

        // The boss brings its own custom encounter; every other fight draws one of these.
        EnemyEncounter enemyEncounter = encounter.customEnemyEncounter ?? enemyEncounters[Random.Range(0, enemyEncounters.Count)];
        // With no custom group and an empty list, Range(0, 0) gives 0 and the lookup throws.
        foreach (GameObject enemy in enemyEncounter.enemies)
        {
            enemies.Add(Instantiate(enemy, enemiesParent));
        }
    }
}
