/*
 * Holds only a serialized list of locked spells, with no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public List<Spell> spellsLocked;
}
