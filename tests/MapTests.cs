/*
 * Checks the starting scene, the rules of the generated map, and how stage selection enters a
 * fight. Test parallelization is turned off for the whole assembly, because every test loads
 * scenes and reads shared singletons and global state such as Time.timeScale.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapTests
{
    [Fact]
    public void GameStartsOnTheMapWithEverythingElseHidden()
    {
        Host.Load("Game");
        GameManager game = GameManager.Instance;
        Assert.True(game.mapUI.gameObject.activeSelf);
        // Only the map is expected to be visible at start. The player, encounter canvas, shop,
        // chest, continue button, pause panel and loading screen all start inactive.
        Assert.All(new[] { game.GetPlayer(), game.encounterUICanvas.gameObject, game.shopUI, game.shop, game.chestUI,
            game.continueButton.gameObject, game.pausePanel, game.loadingScreen }, hidden => Assert.False(hidden.activeSelf));
    }

    [Fact]
    public void MapIsBuiltByItsRules()
    {
        string[] sprites = { "enemy", "shop", "chest", "boss" };
        // Twenty seeded maps are checked, so each rule must hold on every generated layout, not
        // just one.
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            Host.Load("Game");
            EncounterManager map = EncounterManager.Instance;
            // The encounters grid can contain empty cells, so nulls are dropped before the rules
            // are checked.
            Encounter[] stages = map.encounters.Cast<Encounter>().Where(stage => stage != null).ToArray();
            Assert.All(stages.Where(stage => stage.stageX == 0), stage => Assert.Equal(EncounterType.Enemy, stage.encounterType));
            Encounter boss = Assert.Single(stages, stage => stage.stageX == 5);
            Assert.Equal(EncounterType.Boss, boss.encounterType);
            Assert.Equal("Knight", boss.customEnemyEncounter.key);
            Assert.InRange(stages.Count(stage => stage.encounterType == EncounterType.Shop), 0, 2);
            Assert.InRange(stages.Count(stage => stage.encounterType == EncounterType.Chest), 0, 2);
            foreach (Encounter stage in stages)
            {
                // The sprite names are indexed by the numeric value of EncounterType, so enemy,
                // shop, chest and boss must keep that enum order.
                Assert.Equal(sprites[(int)stage.encounterType], stage.buttonTransform.GetComponent<Image>().sprite.name);
                if (stage.stageX > 0)
                {
                    // Every stage past the first column must be reachable from some stage in the
                    // column before it.
                    Assert.Contains(stages, previous => previous.stageX == stage.stageX - 1 && previous.connectedEncounters.Contains(stage));
                }
            }
            foreach (Encounter stage in stages.Append(map.actualStage))
            {
                // Each link is drawn as a LineRenderer under the stage button. Its second point
                // must match the connected stage's button, in the same order as
                // connectedEncounters.
                Assert.Equal(stage.connectedEncounters.Select(next => next.buttonTransform.position),
                    stage.buttonTransform.GetComponentsInChildren<LineRenderer>().Select(line => line.GetPosition(1)));
            }
            // The starting stage leads only to the stage at grid cell [0, 0].
            Assert.Same(map.encounters[0, 0], Assert.Single(map.actualStage.connectedEncounters));
        }
    }

    [Fact]
    public void ChoosingALinkedStageStartsAFightAndOthersAreRefused()
    {
        Host.Load("Game");
        GameManager game = GameManager.Instance;
        AudioSource selectSound = EncounterManager.Instance.GetComponent<AudioSource>();
        // Stage 1-0 is not linked from the start. The click plays the select sound, but the map
        // stays up and the marker stays at its start point (-2, 0).
        Host.Run("click Stage 1-0");
        Assert.True(EncounterManager.Instance.encounters[1, 0].buttonTransform.GetComponent<Button>().enabled);
        Assert.True(game.mapUI.gameObject.activeSelf);
        Assert.False(game.GetPlayer().activeSelf);
        Assert.Equal(new Vector3(-2, 0), game.playerImageInMap.transform.position);
        Assert.True(selectSound.isPlaying);

        selectSound.Stop();
        // Position and hand are changed on purpose, so the test can show that entering a fight
        // resets the player to the left at x = -4 and refills the full deck.
        PlayerMovement.Instance.PlayerPosition = PlayerPosition.Right;
        MagicManager.Instance.ClearHand();
        Host.Run("click Stage 0-0");
        Assert.False(EncounterManager.Instance.encounters[0, 0].buttonTransform.GetComponent<Button>().enabled);
        Assert.True(selectSound.isPlaying);
        Assert.Equal(EncounterManager.Instance.encounters[0, 0].buttonTransform.position, game.playerImageInMap.transform.position);
        Assert.False(game.mapUI.gameObject.activeSelf);
        Assert.True(game.GetPlayer().activeSelf);
        Assert.Equal(-4, game.GetPlayer().transform.position.x);
        Assert.Equal(PlayerPosition.Left, PlayerMovement.Instance.PlayerPosition);
        Assert.True(Camera.main.GetComponent<GestureReconGame>().enabled);
        Assert.NotEqual(0, game.encounterTilemap.transform.GetChild(0).childCount);
        Assert.Equal(MagicManager.Instance.Deck.playerSpells.Count, MagicManager.Instance.SpellsInDeck);
        Assert.Equal("battle", EncounterTests.Music().clip.name);
    }
}
