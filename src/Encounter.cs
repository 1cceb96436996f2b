/*
 * Holds one map stage: its type, stage coordinates, button transform, linked stages and an
 * optional custom enemy encounter, which EnemyManager prefers over a random draw.
 */
using UnityEngine;

public class Encounter
{
    public EncounterType encounterType;
    public int stageX;
    public int stageY;
    public Transform buttonTransform;
    public Encounter[] connectedEncounters = new Encounter[0];
    public bool hasEntranceEncounter;
    public EnemyEncounter customEnemyEncounter;

    public Encounter(EncounterType encounterType, int stageX, int stageY, Transform buttonTransform)
    {
        this.encounterType = encounterType;
        this.stageX = stageX;
        this.stageY = stageY;
        this.buttonTransform = buttonTransform;
    }
}
