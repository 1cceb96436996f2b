/*
 * Runs the game loop around the map, switching between map, fight, shop and chest views, tracking
 * coins and the current encounter, and setting music for each state. Awake caches components and
 * hooks OnEncounterSet so that the player, the fight canvas and the fight tilemap are shown or
 * hidden together. StartLoading waits one frame so EncounterManager's Start has built the start
 * node before it is copied as the current encounter. A map click reaches TryShowStage, which moves
 * only along links known to EncounterManager; fights end through onEncounterEnd, which shows
 * Continue, and Continue returns to the map.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    //For player scaling
    [Header("Player")]
    [SerializeField] GameObject player;

    //Money and text
    public int coins;
    public int actualStage;
    public TextMeshProUGUI coinsText;

    GestureReconGame gestureRecon;


    Encounter actualEncounter;
    public Image playerImageInMap;
    private bool paused = false;

    PlayerCombat playerCombat;
    protected MusicManager musicManager = null;


    [Header("Map")]
    public GameObject mapTilemap;
    public Canvas mapUI;

    [Header("Encounter/Stage")]
    public GameObject encounterTilemap;
    public Canvas encounterUICanvas;

    public GameObject loadingScreen;

    Button[] encounterButtons;
    public Button continueButton;

    public UnityEvent onEncounterEnd;
    bool canUnlock = true;

    EncounterUI encounterUI;

    [Header("Game")]
    public GameState gameState;

    [SerializeField] ScalingManager scalingManager;
    [SerializeField] EncounterManager encounterManager;
    [SerializeField] protected EnemyManager enemyManager;

    [Header("Shop")]
    public GameObject shop;
    public GameObject shopUI;
    public GameObject shopTilemap;

    [Header("Chest")]
    public GameObject chestUI;
    public GameObject chestTileMap;
    [SerializeField] Chest chest;


    [Header("Pause")]
    public GameObject pausePanel;
    public GameObject pauseButton;

    [Header("GameOver")]
    public GameObject gameOverPanel;

    [SerializeField] bool isTutorial = false;

    bool tutorialOn = false;

    public bool IsTutorial { get => isTutorial; }
    public Encounter ActualEncounter { get => actualEncounter; }

    public event Action<bool> OnEncounterSet;
    public event Action OnEncounterBegin;

    private void Awake()
    {
        // Resolved before the singleton check because the event hookups and GetComponent calls
        // below use it.
        player = GetPlayer();

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroys only this component, not its GameObject, and the rest of Awake still runs
            // for the duplicate.
            Destroy(this);
        }
        StartCoroutine(SetSingleton());

        // SetPlayer invokes this event, so these three objects always share one active state.
        OnEncounterSet += player.SetActive;
        OnEncounterSet += encounterUICanvas.gameObject.SetActive;
        OnEncounterSet += encounterTilemap.SetActive;

        musicManager = GetComponent<MusicManager>();
        playerCombat = player.GetComponent<PlayerCombat>();
        encounterUI = player.GetComponent<EncounterUI>();


        gestureRecon = Camera.main.GetComponent<GestureReconGame>();


        encounterButtons = mapUI.gameObject.GetComponentsInChildren<Button>();
    }
    private void Start()
    {
        StartCoroutine(StartLoading());
    }

    IEnumerator SetSingleton()
    {
        yield return new WaitUntil(() => GameManager.Instance != null);
    }
    IEnumerator StartLoading()
    {
        // By the end of the first frame every Start in the scene has run, so
        // encounterManager.actualStage exists here.
        yield return new WaitForEndOfFrame();

        encounterUICanvas.gameObject.SetActive(false);
        // Each onEncounterEnd call goes to ActiveContinueButton, which shows Continue and grants
        // rewards.
        onEncounterEnd.AddListener(ActiveContinueButton);
        continueButton.onClick.AddListener(ContinueButton);
        // Registered after ContinueButton, so the view switches first and then the button hides
        // itself.
        continueButton.onClick.AddListener(() => continueButton.gameObject.SetActive(false));

        loadingScreen.SetActive(false);

        //For each toggle panel put false.
        ShowShop(false);
        SetPlayer(false);
        ShowChest(false);
        pausePanel.SetActive(false);

        actualEncounter = encounterManager.actualStage;

        TutorialBegin();
    }

    private void Update()
    {
        // While tutorialOn is set, time is held at zero every frame, overriding Pause.
        if (tutorialOn)
        {
            if (Time.timeScale != 0)
            {
                Time.timeScale = 0;
            }
        }
    }

    protected virtual void TutorialBegin()
    {

    }

    public void Pause()//conectado al boton pausa
    {
        if (paused)
        {
            paused = false;
            Time.timeScale = 1;
        }
        else
        {
            paused = true;
            Time.timeScale = 0;
        }
        pauseButton.SetActive(!paused);
        pausePanel.SetActive(paused);
    }

    public void ReturnToMain()//buttons to scenes
    {
        // Time.timeScale is global and survives scene loads, so it is reset before leaving a
        // paused game.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void ShowDeck()
    {
    }

    public void GameOver()
    {
        gameOverPanel.SetActive(true);
    }

    public void EndedGame()
    {
        SceneManager.LoadScene("GameOverScene");
        print("Print end game");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void ActiveContinueButton()
    {
        // canUnlock makes repeated end signals for one fight grant a single spell and 20 coins;
        // ContinueButton re-arms it.
        if (canUnlock)
        {
            canUnlock = false;
            UnlockSpell();
            continueButton.gameObject.SetActive(true);
            AddCoins(20);
        }
    }

    public void ContinueButton()
    {
        canUnlock = true;
        encounterUI.spellUnlockedObject.SetActive(false);
        ShowMap(true);
        SetPlayer(false);
        ShowChest(false);
        chest.HideSpells();
    }

    public void SetPlayer(bool active)
    {
        if (active)
        {
            // The player starts each fight at ScalingManager's spawn X, at height 0, in the left
            // position.
            playerCombat.transform.position = new Vector3(scalingManager.playerSpawnX, 0);
            PlayerMovement.Instance.PlayerPosition = PlayerPosition.Left;
        }
        OnEncounterSet?.Invoke(active);
        gestureRecon.enabled = active;
        encounterUI.ResetUI();
        // Runs both on entering and on leaving a fight.
        MagicManager.Instance.EncounterBegin();
    }

    public void ShowChest(bool active)//cofre
    {
        if (active)
        {
            chest.ShowUnlockeableSpells();
            gameState = GameState.OnEncounter;
            musicManager.SetMusic(MusicState.Chest);
        }

        chestTileMap.SetActive(active);
        chestUI.SetActive(active);
        // Continue is shown together with the chest so the player can leave it; ContinueButton
        // hides the chest again.
        continueButton.gameObject.SetActive(active);
    }

    public void ShowEncounter(Encounter encounter)
    {
        enemyManager.GenerateEncounter(encounter);
        gameState = GameState.OnEncounter;
        musicManager.SetMusic(MusicState.Encounter);


        SetPlayer(true);

        OnEncounterBegin?.Invoke();
    }

    public void ShowMap(bool active)
    {
        if (active)
        {
            gameState = GameState.OnMap;
            musicManager.SetMusic(MusicState.Map);

        }

        mapUI.gameObject.SetActive(active);
        mapTilemap.SetActive(active);
    }

    public void ShowShop(bool active)
    {
        if (active)
        {
            gameState = GameState.OnShop;
            musicManager.SetMusic(MusicState.Shop);
        }

        shopUI.SetActive(active);
        shop.SetActive(active);
        shopTilemap.SetActive(active);
    }

    public void TryShowStage(Encounter stage)
    {
        // The move is allowed only when the clicked stage is among the current stage's links.
        if (encounterManager.CheckConnections(actualEncounter, stage))//verificar si es una conexion valida
        {
            actualEncounter = stage;
            playerImageInMap.transform.position = actualEncounter.buttonTransform.position;
            switch (stage.encounterType)
            {
                case EncounterType.Enemy:
                    ShowEncounter(stage);
                    break;
                case EncounterType.Shop:
                    ShowShop(true);
                    break;
                case EncounterType.Chest:
                    ShowChest(true);
                    break;
                case EncounterType.Boss:
                    ShowEncounter(stage);
                    // ShowEncounter has just set the battle clip, so the boss clip replaces it
                    // immediately.
                    musicManager.SetMusic(MusicState.FinalBoss);
                    break;
            }
            // The map is hidden after any accepted move, including types that have no view of
            // their own.
            ShowMap(false);
        }
    }

    public void AddCoins()
    {
        // Integer Random.Range excludes the upper bound, so this adds 2 to 19 coins.
        coins += UnityEngine.Random.Range(2, 20);
        coinsText.text = coins.ToString();
    }

    public void SpendCoins(int price)
    {
        // Callers check the balance first; ShopItem.Buy does so before calling this.
        coins -= price;
        coinsText.text = coins.ToString();
    }

    public void AddCoins(int coinsToAdd)
    {
        coins += coinsToAdd;
        coinsText.text = coins.ToString();
    }

    
    public void UnlockSpell()
    {
        Spell spellUnlocked = MagicManager.Instance.GetRandomSpell();
        encounterUI.ShowUnlockedSpell(spellUnlocked);
        MagicManager.Instance.AddSpellToDeck(spellUnlocked);
    }
    /// <summary>
    /// Busca y actualiza el player GameObject en la propiedad "player" 
    /// </summary>
    /// <returns>Player GameObject.</returns>
    public GameObject GetPlayer()
    {
        if (player != null)
        {
            return player;
        }

        // Falls back to a tag search when nothing is cached; the result is cached, and it is null
        // if no object carries the tag.
        player = GameObject.FindGameObjectWithTag("Player");
        return player;
    }

    public enum GameState { OnMap, OnEncounter, OnShop, Loading }
}
