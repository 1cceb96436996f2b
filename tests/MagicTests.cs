/*
 * Checks that the deck refills, deals and clears, and that the object pool spawns spells. These
 * tests use the Deck and ObjectPooler singletons of a freshly loaded Game scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MagicTests
{
    [Fact]
    public void DeckRefillsDealsAndClears()
    {
        Host.Load("Game");
        MagicManager magic = MagicManager.Instance;
        PlayerDeck deck = magic.Deck;
        magic.ClearHand();
        Assert.Equal(0, magic.SpellsInDeck);
        Host.Run("key E");
        // Both lists are sorted by name, so the refill is compared without depending on the order
        // the spells were dealt.
        Assert.Equal(deck.playerSpells.OrderBy(spell => spell.name), deck.unusedSpells.OrderBy(spell => spell.name));
        magic.RemoveOneSpellFromDeck();
        Assert.Equal(deck.playerSpells.Count - 1, magic.SpellsInDeck);
        magic.GetSpellsForTutorial();
        // The tutorial call replaces the remaining deck with the tutorial spells.
        Assert.Equal(deck.tutorialSpells, deck.unusedSpells);
    }

    [Fact]
    public void PoolSpawnsLineSpellsInTurnAndOthersFromTheirOwnPool()
    {
        Host.Load("Game");
        ObjectPooler pooler = ObjectPooler.Instance;
        Vector3 origin = new Vector3(0, 0);
        PlayerDeck deck = MagicManager.Instance.Deck;
        Spell line = deck.GetSpellFromDictionary("line");
        Spell fireball = deck.GetSpellFromDictionary("fireball");
        GameObject first = pooler.SpawnSpell("line", new Vector3(1, 2), Quaternion.identity, line);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1, 2), first.transform.position);
        Assert.Same(line, first.GetComponent<SpellParticle>().spell);
        Assert.True(first.GetComponent<ParticleSystem>().isPlaying);
        // The "line" pool is expected to hold two objects handed out in turn: the second spawn is
        // a new object and the third returns the first again.
        Assert.NotSame(first, pooler.SpawnSpell("line", origin, Quaternion.identity, line));
        Assert.Same(first, pooler.SpawnSpell("line", origin, Quaternion.identity, line));

        // With a spell other than line, the call returns null. It still activates an object from
        // that spell's own pool, which is found as the last entry of its queue.
        Assert.Null(pooler.SpawnSpell("line", origin, Quaternion.identity, fireball));
        GameObject spawned = pooler.poolDictionary["fireball"].Last();
        Assert.True(spawned.activeSelf);
        Assert.Same(fireball, spawned.GetComponent<SpellParticle>().spell);
        Assert.Null(pooler.SpawnSpell("unknown", origin, Quaternion.identity, line));
    }
}
