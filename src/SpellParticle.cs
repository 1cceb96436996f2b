/*
 * Stores the spawning spell and plays its own ParticleSystem.
 */
using UnityEngine;

public class SpellParticle : MonoBehaviour, IPooledSpell
{
    public Spell spell;

    public void OnObjectSpawn(Spell spell)
    {
        this.spell = spell;
        GetComponent<ParticleSystem>().Play();
    }
}
