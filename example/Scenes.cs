// The host's part of Unity: builds each scene as Unity would load it from its scene file, with the
// objects and references the scripts read. Private serialized fields are set by reflection, as
// Unity's loader does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public static class Scenes
{
    /// <summary>The scenes of the build settings, by build index.</summary>
    public static readonly string[] buildScenes = { "MainMenu", "Game", "GameOverScene", "LoadingScene" };

    public static void Build(string scene)
    {
        switch (scene)
        {
            case "MainMenu":
                // Each button's listener is a method of the MainMenu component on its parent
                // object.
                MainMenu menu = New("MainMenu").AddComponent<MainMenu>();
                Button("New Game", menu.transform, menu.NewGame);
                Button("Exit", menu.transform, menu.ExitGame);
                break;
            case "Game":
                GameScene();
                break;
            case "GameOverScene":
                // The game over screen reuses the MainMenu component, here only for its
                // MainMenuLoad button.
                MainMenu gameOver = New("MainMenu").AddComponent<MainMenu>();
                Add<TextMeshProUGUI>("Title", gameOver.transform).text = "Game Over";
                Button("Main Menu", gameOver.transform, gameOver.MainMenuLoad);
                break;
            // Any other name, LoadingScene included, builds nothing, so its screen is the header
            // alone.
            default:
                break;
        }
    }

    static void GameScene()
    {
        // Prefabs is an inactive root, so its templates never show and never get Awake or Start;
        // EnemyManager makes its fighters by instantiating them.
        Transform prefabs = New("Prefabs", null, false).transform;
        GameObject line = Add<LineRenderer>("Line", prefabs).gameObject;
        GameObject slime = New("Slime", prefabs);
        GameObject goblin = New("Goblin", prefabs);

        GameObject camera = New("Main Camera");
        // Camera.main finds the camera by this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<GestureReconGame>();

        GameObject managers = New("Game Manager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        Set(managers.AddComponent<MusicManager>(), "chestClip", Clip("chest"), "normalClip", Clip("map"), "shopClip", Clip("shop"),
            "finalBossClip", Clip("final boss"), "battleClip", Clip("battle"));
        Add<AudioSource>("Music", managers.transform);

        // Each key serves as the spell's gesture key and, below, as its pool's tag.
        List<Spell> spells = new List<Spell> { Spell("Fireball", "fireball"), Spell("Lightning", "line"), Spell("Shield", "shield") };
        GameObject magic = New("Magic Manager");
        // All three lists hold the same Spell objects: the deck starts with Fireball and
        // Lightning, the tutorial with Lightning and Shield.
        Set(magic.AddComponent<MagicManager>(), "playerDeck", new PlayerDeck
        {
            allSpells = spells,
            playerSpells = new List<Spell> { spells[0], spells[1] },
            tutorialSpells = new List<Spell> { spells[1], spells[2] }
        });
        // One pool of two particles per spell, tagged with keys[0] as Spell expects.
        magic.AddComponent<ObjectPooler>().pools = spells.ConvertAll(spell =>
        {
            GameObject particle = New(spell.name + " Particle", prefabs);
            particle.AddComponent<ParticleSystem>();
            particle.AddComponent<SpellParticle>();
            return new ObjectPooler.Pool { tag = spell.keys[0], prefab = particle, size = 2 };
        });

        GameObject player = New("Player");
        player.tag = "Player";
        player.AddComponent<PlayerCombat>();
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        // Chained assignment sets both to 3.
        health.maxHealth = health.health = 3;
        player.AddComponent<PlayerMovement>();
        EncounterUI encounterUI = player.AddComponent<EncounterUI>();
        ScalingManager scaling = New("Scaling Manager").AddComponent<ScalingManager>();
        scaling.playerSpawnX = -4;

        GameObject mapTilemap = New("Map Tilemap");
        Canvas map = Add<Canvas>("Map", null);
        Transform stages = New("Stages", map.transform).transform;
        // Six columns of 1, 2, 3, 3, 2, 1 stages, twelve in all.
        int[] columnSizes = { 1, 2, 3, 3, 2, 1 };
        for (int i = 0; i < columnSizes.Length; i++)
        {
            Transform column = New("Column " + i, stages).transform;
            for (int j = 0; j < columnSizes[i]; j++)
            {
                // Column i sits at x = 2i with its stages two apart and centred on y = 0: a column
                // of three gives y = 2, 0, -2 and a column of two gives 1, -1.
                Stage("Stage " + i + "-" + j, column, new Vector3(2 * i, columnSizes[i] - 1 - 2 * j));
            }
        }
        // Start is the first encounter button, one step left of column 0 and placed under Map
        // itself rather than Stages.
        Button start = Stage("Start", map.transform, new Vector3(-2, 0));
        Image marker = Add<Image>("Player Marker", map.transform);
        // The marker starts on the Start stage, so both print the same position.
        marker.transform.position = start.transform.position;

        GameObject encounters = New("Encounter Manager");
        AudioSource selectSound = encounters.AddComponent<AudioSource>();
        selectSound.clip = Clip("select");
        EncounterManager encounterManager = encounters.AddComponent<EncounterManager>();
        // Knight is kept in customEncounters, apart from the enemy lists EnemyManager draws from
        // at random.
        encounterManager.customEncounters.Add(new EnemyEncounter { key = "Knight", enemies = new[] { New("Knight", prefabs) } });
        // encounterSprites follows the order of EncounterType's first four values.
        Set(encounterManager, "firstEncounterButton", start, "maxShops", 2, "maxChests", 2, "lineTracer", line, "stagesParent", stages,
            "encounterSprites", Array.ConvertAll(new[] { "enemy", "shop", "chest", "boss" }, name => new Sprite { name = name }),
            "_selectStageSound", selectSound);

        GameObject encounterTilemap = New("Encounter Tilemap");
        EnemyManager enemyManager = New("Enemy Manager").AddComponent<EnemyManager>();
        // Slimes lists one prefab twice, so that fight spawns two slime copies.
        Set(enemyManager, "enemiesParent", New("Enemies", encounterTilemap.transform).transform, "enemyEncounters", new List<EnemyEncounter>
        {
            new EnemyEncounter { key = "Slimes", enemies = new[] { slime, slime } },
            new EnemyEncounter { key = "Goblin", enemies = new[] { goblin } }
        });
        Canvas encounterCanvas = Add<Canvas>("Encounter Canvas", null);
        // Hidden until EncounterUI.ShowUnlockedSpell activates it and writes the Spell Name text.
        encounterUI.spellUnlockedObject = New("Spell Unlocked", encounterCanvas.transform, false);
        Add<TextMeshProUGUI>("Spell Name", encounterUI.spellUnlockedObject.transform);

        GameObject shopTilemap = New("Shop Tilemap");
        GameObject shop = New("Shopkeeper");
        GameObject shopUI = Add<Canvas>("Shop", null).gameObject;
        // Item Info starts hidden; it holds the Name and Info texts and the Buy and Close buttons,
        // and every shop item gets it as its panel.
        GameObject itemInfo = New("Item Info", shopUI.transform, false);
        Transform texts = New("Texts", itemInfo.transform).transform;
        Add<TextMeshProUGUI>("Name", texts);
        Add<TextMeshProUGUI>("Info", texts);
        Button("Buy", itemInfo.transform);
        Button("Close", itemInfo.transform);
        Item("Max Health", ItemType.MaxHealth, 30, "Raises your maximum health by one.", shopUI.transform, itemInfo);
        Item("Arcano", ItemType.Arcano, 40, "Raises your arcano by one.", shopUI.transform, itemInfo);
        // Listeners run in the order given: the shop hides, then the map shows.
        Button("Exit Shop", shopUI.transform, () => gameManager.ShowShop(false), () => gameManager.ShowMap(true));

        GameObject chestTilemap = New("Chest Tilemap");
        GameObject chestUI = New("Chest");
        Chest chest = chestUI.AddComponent<Chest>();
        // ChestButton puts each button's name text at child 0, which Chest.ShowUnlockeableSpells
        // reads.
        Set(chest, "spellButtons", new[] { ChestButton("Chest Spell 1", chestUI.transform), ChestButton("Chest Spell 2", chestUI.transform) });

        Transform ui = Add<Canvas>("UI", null).transform;
        TextMeshProUGUI coins = Add<TextMeshProUGUI>("Coins", ui);
        coins.text = "0";
        Button continueButton = Button("Continue", ui);
        // Pause and the panel's Resume call the same GameManager.Pause.
        GameObject pauseButton = Button("Pause", ui, gameManager.Pause).gameObject;
        GameObject pausePanel = New("Pause Panel", ui);
        Button("Resume", pausePanel.transform, gameManager.Pause);
        Button("Main Menu", pausePanel.transform, gameManager.ReturnToMain);
        Button("Quit", pausePanel.transform, gameManager.QuitGame);
        // Starts hidden, so its Main Menu button is neither printed nor found by Host.Button until
        // it is shown.
        GameObject gameOverPanel = New("Game Over", ui, false);
        Button("Main Menu", gameOverPanel.transform, gameManager.ReturnToMain);
        GameObject loadingScreen = New("Loading Screen", ui);

        // Wires GameManager's references by field name; onEncounterEnd is a new UnityEvent that
        // Host's win command invokes.
        Set(gameManager, "player", player, "coinsText", coins, "playerImageInMap", marker, "mapTilemap", mapTilemap, "mapUI", map,
            "encounterTilemap", encounterTilemap, "encounterUICanvas", encounterCanvas, "loadingScreen", loadingScreen,
            "continueButton", continueButton, "onEncounterEnd", new UnityEvent(), "scalingManager", scaling,
            "encounterManager", encounterManager, "enemyManager", enemyManager, "shop", shop, "shopUI", shopUI,
            "shopTilemap", shopTilemap, "chestUI", chestUI, "chestTileMap", chestTilemap, "chest", chest,
            "pausePanel", pausePanel, "pauseButton", pauseButton, "gameOverPanel", gameOverPanel);
    }

    /// <summary>
    /// GameObject's constructor makes a root; SetParent moves it under parent, and active false
    /// hides it and all its children from ActiveObjects, frames and Host.Button.
    /// </summary>
    static GameObject New(string name, Transform parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return New(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Listeners are added, and later invoked, in the order passed; passing none gives a button
    /// that does nothing when clicked.
    /// </summary>
    static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = Add<Button>(name, parent);
        foreach (UnityAction call in onClick)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    /// <summary>
    /// The Image lets Screen print the stage's position.
    /// </summary>
    static Button Stage(string name, Transform parent, Vector3 position)
    {
        Button stage = Button(name, parent);
        stage.gameObject.AddComponent<Image>();
        stage.transform.position = position;
        return stage;
    }

    static Button ChestButton(string name, Transform parent)
    {
        Button button = Button(name, parent);
        Add<TextMeshProUGUI>("Spell Name", button.transform);
        return button;
    }

    /// <summary>
    /// In the layout ShopItem.Start reads: its price under child 0, then child 0, then child 1.
    /// </summary>
    static void Item(string name, ItemType itemType, int price, string text, Transform parent, GameObject panel)
    {
        ShopItem item = Button(name, parent).gameObject.AddComponent<ShopItem>();
        item.itemType = itemType;
        item.price = price;
        item.text = text;
        item.panel = panel;
        // Button adds no children, so Tag is child 0 of the item and Row is child 0 of Tag.
        Transform row = New("Row", New("Tag", item.transform).transform).transform;
        Add<TextMeshProUGUI>("Label", row).text = "Price";
        Add<TextMeshProUGUI>("Price", row);
    }

    static Spell Spell(string name, string key)
    {
        Spell spell = ScriptableObject.CreateInstance<Spell>();
        spell.name = name;
        spell.keys = new[] { key };
        return spell;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Reads name, value pairs; a name matching no field of the target's type (private fields of
    /// base classes are not searched) makes GetField return null and SetValue throw, an odd count
    /// throws at the last name, and a value of the wrong type throws ArgumentException.
    /// </summary>
    static void Set(object target, params object[] fieldsAndValues)
    {
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fieldsAndValues[i + 1]);
        }
    }
}
