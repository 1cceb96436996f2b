/*
 * Scene-level tests that drive a loaded game through Host commands and check encounter outcomes:
 * fight rewards, boss, chest, shop, pause, music and coins. PathTo and PlayTo let a test reach a
 * stage type that appears only on some generated maps, by trying seeds until a map holds a path to
 * it. Each test loads a fresh scene first, because the managers are read through their static
 * Instance after loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EncounterTests
{
    /// <summary>
    /// Used by other test classes as well. It is the AudioSource on a child of the GameManager,
    /// whose clip name tells which music state is active.
    /// </summary>
    public static AudioSource Music()
    {
        return GameManager.Instance.GetComponentInChildren<AudioSource>();
    }

    /// <summary>
    /// Depth-first search through connectedEncounters. It returns the stages after `from` up to the
    /// first one of the type, or null if none is reachable. For from→A→B with B of the type, the
    /// inner call returns [B], and the outer call inserts A to give [A, B].
    /// </summary>
    static List<Encounter> PathTo(Encounter from, EncounterType type)
    {
        foreach (Encounter next in from.connectedEncounters)
        {
            List<Encounter> path = next.encounterType == type ? new List<Encounter>() : PathTo(next, type);
            if (path != null)
            {
                path.Insert(0, next);
                return path;
            }
        }
        return null;
    }

    /// <summary>Plays the first map that has a stage of that type through to that stage.</summary>
    static void PlayTo(EncounterType type)
    {
        List<Encounter> path = null;
        // Seeding before each load makes map generation repeatable, so seed 0, 1, 2… are tried in
        // order until one map offers the stage type.
        for (int seed = 0; path == null; seed++)
        {
            Random.InitState(seed);
            Host.Load("Game");
            path = PathTo(EncounterManager.Instance.actualStage, type);
        }
        foreach (Encounter stage in path)
        {
            Host.Run("click " + stage.buttonTransform.gameObject.name);
            // The target stage is only clicked and not finished, so the caller can inspect that
            // encounter while it is open.
            if (stage == path[^1])
            {
                return;
            }
            if (stage.encounterType == EncounterType.Enemy)
            {
                Host.Run("win");
            }
            // Shops are left through their own Exit Shop button. Every other stage is left through
            // Continue.
            Host.Run(stage.encounterType == EncounterType.Shop ? "click Exit Shop" : "click Continue");
        }
    }

    [Fact]
    public void WinningAFightPaysOnceAndContinueReturnsToTheMap()
    {
        Host.Load("Game");
        GameManager game = GameManager.Instance;
        List<Spell> owned = MagicManager.Instance.Deck.playerSpells;
        int ownedBefore = owned.Count;
        Host.Run("click Stage 0-0");
        Host.Run("win");
        // The second "win" checks that the reward is not paid again: coins and owned spells still
        // show exactly one payout.
        Host.Run("win");
        Assert.Equal(20, game.coins);
        Assert.Equal(ownedBefore + 1, owned.Count);
        GameObject unlocked = game.GetPlayer().GetComponent<EncounterUI>().spellUnlockedObject;
        Assert.True(unlocked.activeSelf);
        Assert.Equal(owned[^1].name, unlocked.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.True(game.continueButton.gameObject.activeSelf);

        Host.Run("click Continue");
        Assert.True(game.mapUI.gameObject.activeSelf);
        Assert.False(game.GetPlayer().activeSelf);
        Assert.False(game.continueButton.gameObject.activeSelf);
        Assert.Equal("map", Music().clip.name);
    }

    [Fact]
    public void TheBossBringsTheKnight()
    {
        PlayTo(EncounterType.Boss);
        // The first child of the encounter tilemap holds the spawned enemies, so the boss fight is
        // expected to contain only the Knight.
        Transform enemies = GameManager.Instance.encounterTilemap.transform.GetChild(0);
        Assert.Equal(1, enemies.childCount);
        Assert.Equal("Knight(Clone)", enemies.GetChild(0).gameObject.name);
        Assert.Equal("final boss", Music().clip.name);
        Assert.True(Music().isPlaying);
    }

    [Fact]
    public void AChestOffersSpellsForOnePick()
    {
        PlayTo(EncounterType.Chest);
        GameManager game = GameManager.Instance;
        PlayerDeck deck = MagicManager.Instance.Deck;
        Assert.Equal("chest", Music().clip.name);
        Assert.Contains("Chest Spell 2", Host.Screen());
        // The offered name is read from the button label and must match a spell from the full
        // pool.
        string offered = Host.Button("Chest Spell 1").GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
        Assert.Contains(deck.allSpells, spell => spell.name == offered);
        int ownedBefore = deck.playerSpells.Count;

        Host.Run("click Chest Spell 1");
        Assert.Equal(ownedBefore + 1, deck.playerSpells.Count);
        Assert.Equal(offered, deck.playerSpells[^1].name);
        // After one pick, the other chest choices are gone.
        Assert.Null(Host.Button("Chest Spell 2"));

        Host.Run("click Continue");
        Assert.True(game.mapUI.gameObject.activeSelf);
        Assert.Equal("map", Music().clip.name);
    }

    [Fact]
    public void TheShopSellsWhatTheCoinsCover()
    {
        PlayTo(EncounterType.Shop);
        GameManager game = GameManager.Instance;
        PlayerHealth health = game.GetPlayer().GetComponent<PlayerHealth>();
        Assert.True(game.shopUI.activeSelf);
        Assert.Equal("shop", Music().clip.name);

        Host.Run("click Max Health");
        ShopItem maxHealth = game.shopUI.GetComponentsInChildren<ShopItem>()[0];
        Assert.Equal("Max Health", maxHealth.nameText.text);
        Assert.Equal(maxHealth.text, maxHealth.infoText.text);
        // One coin short: Buy must be refused, leaving health at 3/3, coins untouched and the
        // panel open.
        game.coins = maxHealth.price - 1;
        Host.Run("click Buy");
        Assert.Equal((3, 3, maxHealth.price - 1), (health.maxHealth, health.health, game.coins));
        Assert.True(maxHealth.panel.activeSelf);

        game.coins = maxHealth.price;
        Host.Run("click Buy");
        // With exactly the price, the purchase raises both max and current health to 4 and leaves
        // 0 coins. The bought item hides itself and closes its panel.
        Assert.Equal((4, 4, "0"), (health.maxHealth, health.health, game.coinsText.text));
        Assert.False(maxHealth.gameObject.activeSelf);
        Assert.False(maxHealth.panel.activeSelf);

        Host.Run("click Arcano");
        // Close shuts the panel without buying. The Arcano is then bought with 40 coins, which it
        // is expected to use up entirely.
        Host.Run("click Close");
        Assert.False(maxHealth.panel.activeSelf);
        game.coins = 40;
        Host.Run("click Arcano");
        Host.Run("click Buy");
        Assert.Equal((1, 0), (MagicManager.Instance.Arcano, game.coins));

        Host.Run("click Exit Shop");
        Assert.False(game.shopUI.activeSelf);
        Assert.True(game.mapUI.gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndGameOverShowsItsPanel()
    {
        Host.Load("Game");
        GameManager game = GameManager.Instance;
        Host.Run("click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.pausePanel.activeSelf);
        Assert.False(game.pauseButton.activeSelf);
        Host.Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.pausePanel.activeSelf);
        game.GameOver();
        Assert.True(game.gameOverPanel.activeSelf);
    }

    [Fact]
    public void MusicDoesNotRestartTheClipAlreadyPlaying()
    {
        Host.Load("Game");
        Host.Run("click Stage 0-0");
        Music().Stop();
        // Requesting the state that is already active must not start the stopped clip again.
        GameManager.Instance.GetComponent<MusicManager>().SetMusic(MusicState.Encounter);
        Assert.False(Music().isPlaying);
    }

    [Fact]
    public void CoinsChangeTheirText()
    {
        Host.Load("Game");
        GameManager game = GameManager.Instance;
        game.AddCoins();
        int drawn = game.coins;
        // Called with no argument, AddCoins draws a random amount, expected between 2 and 19.
        // Adding 5 and spending 3 should then show the draw plus 2.
        Assert.InRange(drawn, 2, 19);
        Assert.Equal(drawn.ToString(), game.coinsText.text);
        game.AddCoins(5);
        game.SpendCoins(3);
        Assert.Equal((drawn + 2).ToString(), game.coinsText.text);
    }
}
