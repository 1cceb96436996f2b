/*
 * Keeps one run's spells: all of them, the owned ones, the tutorial set, and a draw stack that
 * MixDeck and MixTutorialDeck refill.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerDeck
{
    public List<Spell> allSpells;
    public List<Spell> playerSpells;
    public List<Spell> tutorialSpells;
    public Stack<Spell> unusedSpells = new Stack<Spell>();

    /// <summary>
    /// With refill, every owned spell goes back in; without it, only what is left is reshuffled.
    /// </summary>
    public void MixDeck(bool refill)
    {
        // Copied before clearing, since without refill the source is the stack itself.
        List<Spell> spells = new List<Spell>(refill ? playerSpells : unusedSpells);
        unusedSpells.Clear();
        while (spells.Count > 0)
        {
            int index = Random.Range(0, spells.Count);
            unusedSpells.Push(spells[index]);
            spells.RemoveAt(index);
        }
    }

    public void ClearHand()
    {
        unusedSpells.Clear();
    }

    public void MixTutorialDeck()
    {
        unusedSpells.Clear();
        // Pushed last to first, leaving the first tutorial spell on top.
        for (int i = tutorialSpells.Count - 1; i >= 0; i--)
        {
            unusedSpells.Push(tutorialSpells[i]);
        }
    }

    public Spell GetRandomSpell()
    {
        return allSpells[Random.Range(0, allSpells.Count)];
    }

    public void AddSpellToDeck(Spell spellToAdd)
    {
        playerSpells.Add(spellToAdd);
    }

    public Spell GetSpellFromDictionary(string key)
    {
        // Compares keys[0] only; gives null when no spell matches.
        return allSpells.Find(spell => spell.keys[0] == key);
    }
}
