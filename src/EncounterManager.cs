/*
 * Builds a branching stage map from the button columns under stagesParent, gives each stage a type
 * and sprite, links each stage to stages in the next column, and draws lines between linked
 * buttons. Start fills the encounters grid and the parallel encounterColumns, then links column by
 * column. Within a column, rows must be linked in order 0, 1, 2, because later rows size their
 * links from the counts earlier rows took and from the hasEntranceEncounter marks they left.
 * Clicks on each button are gated by CheckConnections against GameManager's current encounter,
 * which begins as a hidden start node linked only to the first stage of column 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EncounterManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the map from their Start.
    /// </summary>
    public static EncounterManager Instance;

    public List<EnemyEncounter> customEncounters = new List<EnemyEncounter>();
    /// <summary>
    /// Filled from customEncounters in Start; two entries with the same key make Dictionary.Add
    /// throw, which stops the rest of Start.
    /// </summary>
    public Dictionary<string, EnemyEncounter> customEncountersDic = new Dictionary<string, EnemyEncounter>();

    public Button firstEncounterButton;
    /// <summary>
    /// Quotas are spent as stages initialise, in column-then-row order, so earlier columns claim
    /// shops and chests first; once a quota reaches zero, further draws of that type become Enemy.
    /// </summary>
    public int maxShops;
    public int maxChests;
    /// <summary>
    /// One entry per column, holding that column's encounters in row order; linking uses these
    /// lengths rather than the fixed width of encounters.
    /// </summary>
    EncounterColumn[] encounterColumns;
    /// <summary>
    /// Current position before any move is the start node from StartEncounter, which GameManager
    /// copies after the first frame.
    /// </summary>
    public Encounter actualStage;
    readonly Encounter firstEncounter;

    public GameObject lineTracer;

    public int stage;
    public int maxStages;
    /// <summary>
    /// Indexed [column, row]; the second dimension is fixed at 3, so columns with fewer buttons
    /// leave their trailing cells null.
    /// </summary>
    public Encounter[,] encounters;

    public Transform stagesParent;

    public Sprite[] encounterSprites;

    GameManager gameManager;

    [SerializeField] AudioSource _selectStageSound;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.Instance;
        // Each child of stagesParent is one column, left to right.
        maxStages = stagesParent.childCount;
        encounters = new Encounter[maxStages, 3];
        encounterColumns = new EncounterColumn[maxStages];
        foreach (EnemyEncounter customEncounter in customEncounters)
        {
            customEncountersDic.Add(customEncounter.key, customEncounter);
        }
        for (int i = 0; i < maxStages; i++)
        {
            Button[] buttons = stagesParent.GetChild(i).GetComponentsInChildren<Button>();
            encounterColumns[i] = new EncounterColumn(buttons.Length);
            for (int j = 0; j < buttons.Length; j++)
            {
                // Random.Range with int bounds excludes the upper one, so columns 0 to 2 draw from
                // the first two EncounterType values and later columns draw from the first three.
                if (i > 2)
                {
                    encounters[i, j] = new Encounter((EncounterType)Random.Range(0, 3), i, j, buttons[j].transform);
                }
                else
                {
                    encounters[i, j] = new Encounter((EncounterType)Random.Range(0, 2), i, j, buttons[j].transform);
                }
                // InitializeEncounter may change the drawn type, so it runs before the encounter
                // is stored in its column.
                InitializeEncounter(encounters[i, j]);
                encounterColumns[i].encountersInColumn[j] = encounters[i, j];
            }
        }

        // The last column is skipped because it has no next column to link to; rows within each
        // column are linked in ascending order, which GetConnection relies on.
        for (int i = 0; i < maxStages - 1; i++)
        {

            for (int j = 0; j < encounterColumns[i].encountersInColumn.Length; j++)
            {
                if (encounters[i, j] != null)
                {
                    CreateConnections(encounters[i, j], i, j);
                }
            }
        }

        StartEncounter();
    }

    void StartEncounter()
    {
        // The start node sits on firstEncounterButton at -1,-1, outside the grid, and its only
        // link is column 0 row 0, so that is the only first move CheckConnections allows.
        actualStage = new Encounter(EncounterType.Other, -1, -1, firstEncounterButton.transform);
        actualStage.connectedEncounters = new Encounter[1];
        actualStage.connectedEncounters[0] = encounters[0, 0];
        DrawConnectionLines(actualStage);
    }

    private void InitializeEncounter(Encounter encounter)
    {
        Button button;
        Image buttonImage = encounter.buttonTransform.GetComponent<Image>();
        switch (encounter.encounterType)
        {
            case EncounterType.Shop:
                // Columns 0 and 5 are excluded here so that the second switch, not the quota,
                // decides their type.
                if (maxShops > 0 && encounter.stageX != 0 && encounter.stageX != 5)
                {
                    buttonImage.sprite = encounterSprites[1];
                    maxShops--;
                }
                else
                    encounter.encounterType = EncounterType.Enemy;
                break;

            case EncounterType.Chest:
                if (maxChests > 0 && encounter.stageX != 0 && encounter.stageX != 5)
                {
                    maxChests--;
                    buttonImage.sprite = encounterSprites[2];
                }
                else
                    encounter.encounterType = EncounterType.Enemy;
                break;
            default:
                break;
        }
        // Column 0 is always a fight and column 5 is always the boss, overriding the random draw;
        // the first switch spends no quota on these columns.
        switch (encounter.stageX)
        {
            case 0:
                encounter.encounterType = EncounterType.Enemy;
                break;
            case 5:
                encounter.encounterType = EncounterType.Boss;
                EnemyEncounter e;
                // TryGetValue leaves e null when there is no "Knight" entry, and the boss then
                // carries no custom encounter.
                customEncountersDic.TryGetValue("Knight", out e);
                encounter.customEnemyEncounter = e;
                buttonImage.sprite = encounterSprites[3];
                break;
            default:
                break;
        }
        // Shops and chests that fell back to Enemy in the first switch also get the enemy sprite
        // here.
        if (encounter.encounterType == EncounterType.Enemy)
        {
            buttonImage.sprite = encounterSprites[0];
        }
        // The lambdas capture this encounter and button, so each button always acts on its own
        // stage.
        encounter.buttonTransform.TryGetComponent<Button>(out button);
        // Listeners run in order: the button is dimmed and disabled first if GameManager will
        // allow the move, then GameManager moves, then the sound plays.
        button.onClick.AddListener(() => { if (CheckConnections(gameManager.ActualEncounter, encounter)) ObscureButton(button); });
        button.onClick.AddListener(() => gameManager.TryShowStage(encounter));
        button.onClick.AddListener(_selectStageSound.Play);//que reproduzca un sonido al elegir stage
    }

    /// <summary>
    /// Disabling the Button component stops further clicks on this stage once it is entered.
    /// </summary>
    void ObscureButton(Button button)
    {
        Image image = button.gameObject.GetComponent<Image>();
        button.enabled = false;
        image.color = new Color(10f / 255f, 10f / 255f, 10f / 255f);
    }

    void CreateConnections(Encounter encounter, int xIndex, int yIndex)
    {
        Encounter[] connections = new Encounter[encounterColumns[xIndex + 1].encountersInColumn.Length];
        // Column 0 links to every encounter in column 1 without setting hasEntranceEncounter on
        // them.
        if (xIndex == 0)
        {
            for (int i = 0; i < connections.Length; i++)
            {
                connections[i] = encounters[xIndex + 1, i];
            }
            encounter.connectedEncounters = connections;
        }
        else if (xIndex < 5)//stageX == 5 - boss
        {
            GetConnection(encounter, xIndex, yIndex);
        }
        DrawConnectionLines(encounter);
    }

    void DrawConnectionLines(Encounter encounterToDraw)
    {
        foreach (Encounter encounter in encounterToDraw.connectedEncounters)
        {
            // Each line is parented under the source button, and both ends are set in world
            // positions.
            LineRenderer lineRend = Instantiate(lineTracer, encounterToDraw.buttonTransform).GetComponent<LineRenderer>();
            lineRend.SetPosition(0, encounterToDraw.buttonTransform.position);
            lineRend.SetPosition(1, encounter.buttonTransform.position);
        }
    }

    void GetConnection(Encounter actualEncounter, int xIndex, int yIndex)
    {
        // Branches exist for a current column of two or three encounters, paired with a next
        // column of one, two or three.
        int columnLenght = encounterColumns[xIndex].encountersInColumn.Length;
        int nextColumnLenght = encounterColumns[xIndex + 1].encountersInColumn.Length;
        int range = columnLenght;

        if (columnLenght == 2)
        {
            if (nextColumnLenght == 3)
            {
                int encounterCount = 3;
                switch (yIndex)
                {
                    case 0:
                        // Random.Range(1, 3) gives 1 or 2, so row 0 links to next-column row 0, or
                        // to rows 0 and 1, and marks each one as entered.
                        encounterCount = Random.Range(1, encounterCount);
                        actualEncounter.connectedEncounters = new Encounter[encounterCount];
                        for (int i = 0; i < encounterCount; i++)
                        {
                            if (!encounters[xIndex + 1, i].hasEntranceEncounter)
                            {
                                actualEncounter.connectedEncounters[i] = encounters[xIndex + 1, i];
                                encounters[xIndex + 1, i].hasEntranceEncounter = true;
                            }
                        }
                        break;

                    case 1:
                        // If row 0 took 1 link, range is 1 and row 1 gets 2 slots, filled with the
                        // first unmarked rows, 1 and 2; if row 0 took 2, range is 0 and the single
                        // slot gets row 2. Either way every next-column stage ends up with an
                        // entrance.
                        range = columnLenght - encounters[actualEncounter.stageX, 0].connectedEncounters.Length;
                        actualEncounter.connectedEncounters = new Encounter[range + 1];
                        for (int j = 0; j < actualEncounter.connectedEncounters.Length; j++)
                        {
                            actualEncounter.connectedEncounters[j] = GetUnConnectedEncounter(encounterColumns[xIndex + 1]);
                        }
                        break;
                    default:
                        break;
                }
            }
            if (nextColumnLenght == 1)
            {
                // Both stages of this column link to the single next stage; each call reassigns
                // the whole column, not only actualEncounter.
                foreach (Encounter encounter in encounterColumns[xIndex].encountersInColumn)
                {
                    encounter.connectedEncounters = new Encounter[1];
                    encounter.connectedEncounters[0] = encounterColumns[xIndex + 1].encountersInColumn[0];
                }
            }
        }

        if (columnLenght == 3)
        {
            if (nextColumnLenght == 3)
            {
                int repeatedEncounterEntrances = 1;
                int encounterCount = 4;
                switch (yIndex)
                {
                    case 0:
                        // Row 0 gets 1 or 2 links to next-column rows, starting at row 0.
                        encounterCount = Random.Range(1, 3);
                        actualEncounter.connectedEncounters = new Encounter[encounterCount];
                        for (int i = 0; i < encounterCount; i++)
                        {
                            if (!encounters[xIndex + 1, i].hasEntranceEncounter)
                            {
                                actualEncounter.connectedEncounters[i] = encounters[xIndex + 1, i];
                                encounters[xIndex + 1, i].hasEntranceEncounter = true;
                            }
                        }
                        break;

                    case 1:
                        // With row 0 holding 1 link, the upper bound is 3, giving 1 or 2; with row
                        // 0 holding 2, the bound is 2, giving 1.
                        encounterCount = Random.Range(1, encounterCount - encounters[actualEncounter.stageX, 0].connectedEncounters.Length);
                        actualEncounter.connectedEncounters = new Encounter[encounterCount];
                        for (int j = 0; j < encounterCount; j++)
                        {
                            // The counter is passed before it decrements. The first pick gets 1
                            // and returns the first next-column stage not yet linked here, which
                            // is row 0, shared with row 0 above and left unmarked. The second pick
                            // gets 0 and takes the first unmarked stage.
                            actualEncounter.connectedEncounters[j] = GetUnConnectedEncounter(encounterColumns[xIndex + 1], actualEncounter, repeatedEncounterEntrances--);

                        }
                        break;
                    case 2:
                        // Example: rows 0 and 1 each took 1 link, with row 1 taking only the
                        // shared row 0, so count is 1 and row 2 gets 2 slots, the unmarked rows 1
                        // and 2. If rows 0 and 1 together marked two stages, count is 0 and the
                        // one slot takes the last unmarked stage.
                        encounterCount = columnLenght - encounters[actualEncounter.stageX, 0].connectedEncounters.Length - encounters[actualEncounter.stageX, 1].connectedEncounters.Length;
                        actualEncounter.connectedEncounters = new Encounter[encounterCount + 1];
                        for (int i = 0; i < actualEncounter.connectedEncounters.Length; i++)
                        {
                            actualEncounter.connectedEncounters[i] = GetUnConnectedEncounter(encounterColumns[xIndex + 1]);
                        }
                        break;
                    default:
                        break;
                }
            }
            if (nextColumnLenght == 2)
            {
                int repeatedEncounterEntrances = 3;
                int encounterCount = 2;
                switch (yIndex)
                {
                    case 0:
                        // Random.Range(1, 2) is always 1, so row 0 links only to next-column row
                        // 0.
                        encounterCount = Random.Range(1, encounterCount);
                        actualEncounter.connectedEncounters = new Encounter[encounterCount];
                        for (int i = 0; i < encounterCount; i++)
                        {
                            if (!encounters[xIndex + 1, i].hasEntranceEncounter)
                            {
                                actualEncounter.connectedEncounters[i] = encounters[xIndex + 1, i];
                                encounters[xIndex + 1, i].hasEntranceEncounter = true;
                            }
                        }
                        break;

                    case 1:
                        // Row 0 always holds 1 link, so this is 2, and the next line yields 1,
                        // which gives row 1 two slots.
                        encounterCount = columnLenght - encounters[actualEncounter.stageX, 0].connectedEncounters.Length;
                        encounterCount = Random.Range(1, encounterCount);
                        actualEncounter.connectedEncounters = new Encounter[encounterCount + 1];
                        for (int i = 0; i < actualEncounter.connectedEncounters.Length; i++)
                        {
                            // Starting the counter at 3 lets both picks bypass the marks. The
                            // first returns next row 0; the second skips row 0, which is now
                            // linked, and returns row 1. Neither pick is marked.
                            actualEncounter.connectedEncounters[i] = GetUnConnectedEncounter(encounterColumns[xIndex + 1], actualEncounter, repeatedEncounterEntrances--);
                        }
                        break;
                    case 2:
                        // Rows 0 and 1 hold 1 and 2 links, so count is 0 and the single slot is
                        // filled with next-column row 1.
                        encounterCount = columnLenght - encounters[actualEncounter.stageX, 0].connectedEncounters.Length - encounters[actualEncounter.stageX, 1].connectedEncounters.Length;
                        actualEncounter.connectedEncounters = new Encounter[encounterCount + 1];
                        for (int i = 0; i < actualEncounter.connectedEncounters.Length; i++)
                        {
                            actualEncounter.connectedEncounters[i] = encounterColumns[xIndex + 1].encountersInColumn[1];
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Scans rows in order and returns the first stage without an entrance, marking it; returns
    /// null once every stage is marked.
    /// </summary>
    Encounter GetUnConnectedEncounter(EncounterColumn columnToSearch)
    {
        for (int i = 0; i < columnToSearch.encountersInColumn.Length; i++)
        {
            if (!columnToSearch.encountersInColumn[i].hasEntranceEncounter)
            {
                columnToSearch.encountersInColumn[i].hasEntranceEncounter = true;
                return columnToSearch.encountersInColumn[i];
            }
        }
        return null;
    }

    /// <summary>
    /// While repeatedEncounterEntrances is above zero, a stage that actualEncounter is not yet
    /// linked to is returned unmarked, even if another stage already enters it; at zero this
    /// behaves like the one-argument overload.
    /// </summary>
    Encounter GetUnConnectedEncounter(EncounterColumn columnToSearch, Encounter actualEncounter, int repeatedEncounterEntrances)
    {
        for (int i = 0; i < columnToSearch.encountersInColumn.Length; i++)
        {
            if (repeatedEncounterEntrances > 0)
            {
                if (!CheckConnections(actualEncounter, columnToSearch.encountersInColumn[i]))
                {
                    return columnToSearch.encountersInColumn[i];
                }
            }
            if (!columnToSearch.encountersInColumn[i].hasEntranceEncounter)
            {
                columnToSearch.encountersInColumn[i].hasEntranceEncounter = true;
                return columnToSearch.encountersInColumn[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Compares each link by reference; empty slots in a link array never match a real stage.
    /// </summary>
    public bool CheckConnections(Encounter actualEncounter, Encounter encounterToCheckConnection)
    {
        foreach (var encounter in actualEncounter.connectedEncounters)
        {
            if (encounter == encounterToCheckConnection)
            {
                return true;
            }
        }
        return false;
    }
}
