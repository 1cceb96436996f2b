/*
 * Forwards deck actions to a serialized PlayerDeck and keeps the arcano level, exposing both
 * through an Instance set in Awake. Pressing E remixes the deck the same way the start of a fight
 * does.
 */
using UnityEngine;

public class MagicManager : MonoBehaviour
{
    public static MagicManager Instance = null;
    [SerializeField] PlayerDeck playerDeck;
    [SerializeField] int arcano;
    public int SpellsInDeck
    {
        // Counts only the spells in unusedSpells.
        get { return playerDeck.unusedSpells.Count; }
    }

    public int Arcano => arcano;
    public PlayerDeck Deck => playerDeck;

    private void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            EncounterBegin();
        }
    }

    public void EncounterBegin()
    {
        playerDeck.MixDeck(true);
    }

    public void ClearHand()
    {
        playerDeck.ClearHand();
    }

    public void GetSpellsForTutorial()
    {
        playerDeck.MixTutorialDeck();
    }

    public Spell GetRandomSpell()
    {
        return playerDeck.GetRandomSpell();
    }

    public void AddSpellToDeck(Spell spellToAdd)
    {
        playerDeck.AddSpellToDeck(spellToAdd);
    }

    public void RemoveOneSpellFromDeck()
    {
        playerDeck.unusedSpells.Pop();
    }

    public void UpgradeArcano()
    {
        // Raised by one each time a shop item of type Arcano is bought.
        arcano++;
    }
}
