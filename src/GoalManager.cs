/*
 * Decides whether the player's arrangement matches the stage goal in up to three views, scene
 * objects "World2" to "World4". Start gathers sibling components, builds three empty 11×11 goal
 * grids, fills them from a text asset under Resources/Stages, then runs one silent check to set
 * the initial colors and results. CheckGoalAchieved compares each enabled world, tints it achieved
 * or idle, and reports a full success to StageManager only when every enabled world matches. The
 * per-world check rebuilds the current grid from tagged children. The field resultArray keeps each
 * world's last outcome, so sounds and single-goal reports fire only when that outcome changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalManager : MonoBehaviour
{
    public string stageName;

    private StageManager sm;
    private ScreenTouch st;
    private Viewport vp;
    /// <summary>
    /// Filled in Start from this same GameObject. hbm is optional and stays null without a
    /// HintButtonManager.
    /// </summary>
    private HintButtonManager hbm;

    [HideInInspector]
    public Color idleGridColor;
    [HideInInspector]
    public Color idleItemColor;
    [HideInInspector]
    public Color idleDirectionColor;
    private AudioSource asrc;
    private AudioClip SOUND_GOAL_ACHIEVED;
    private AudioClip SOUND_GOAL_FAILED;

    /// <summary>
    /// Last outcome per world, indexed worldNum − 2, starting all false. CheckGoalAchieved declares
    /// a local with the same name, and only CheckGoalAchievedByWorld writes this field.
    /// </summary>
    bool[] resultArray = new bool[3];

    // Color that implies success
    public Color achievedGridColor = new Color(0.105882354f, 0.8980392f, 0f, 0.1176470593f);
    /// <summary>
    /// Defaults that ColorManager may overwrite with tints of its mainColor.
    /// </summary>
    public Color achievedItemColor = new Color(0.105882354f, 0.8980392f, 0f, 1f);
    public Color achievedDirectionColor = new Color(0.105882354f, 0.8980392f, 0f, 0.784313738f);

    /// <summary>
    /// One grid per world, index 0..2 for World2..World4. Each cell lists the IC names the goal
    /// expects there.
    /// </summary>
    public ItemComponentCombination[] GoalICCArray { get; set; }

    // Use this for initialization
    void Start()
    {
        // Initialize
        idleGridColor = new Color(1f, 1f, 1f, 0.25490198f);
        // Set here at runtime, replacing whatever the hidden serialized fields held.
        idleItemColor = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1f);
        idleDirectionColor = new Color(1f, 1f, 1f, 0.627451f);

        // Attach necessary components to local variables
        sm = GetComponent<StageManager>();
        st = GetComponent<ScreenTouch>();
        vp = GetComponent<Viewport>();
        if (GetComponent<HintButtonManager>())
        {
            hbm = GetComponent<HintButtonManager>();
        }
        asrc = GameObject.Find("Goal Manager ASRC").GetComponent<AudioSource>();
        SOUND_GOAL_ACHIEVED = Resources.Load<AudioClip>("Sounds/Retro UI Sounds/Accept/ui_accept_1");
        SOUND_GOAL_FAILED = Resources.Load<AudioClip>("Sounds/Retro UI Sounds/Error/ui_error_4");

        // Create arrays and load files
        InitializeStage();
        // InitializeStage must come first: LoadFileAsStage adds into the lists it creates. If the
        // stage asset is missing, every goal cell stays empty.
        LoadFileAsStage(stageName);

        // Check whether the goal world is equal with the current world just once,
        // without reporting to the stage manager.
        CheckGoalAchieved(isGameOnGoing: false, shouldReport: false);
    }

    // Create goal ICC arrays - will be used to verify the goal
    public void InitializeStage()
    {
        // Create three ICC arrays
        GoalICCArray = new ItemComponentCombination[3];

        // Create ICC
        for (int i = 0; i < 3; i++)
        {
            ItemComponentCombination ICC = new ItemComponentCombination();

            // Create ICBP array
            ICC.ICBPArray = new ItemComponentByPosition[11, 11];

            // Create ICBP
            for (int x = 0; x < 11; x++)
            {
                for (int y = 0; y < 11; y++)
                {
                    // Every cell gets an empty list so later code can Add and Count without null
                    // checks.
                    ICC.ICBPArray[x, y] = new ItemComponentByPosition();
                    ICC.ICBPArray[x, y].ICList = new List<ItemComponent>();
                }
            }

            GoalICCArray[i] = ICC;
        }
    }

    //
    // If player has reached a goal by moving or rotating an item,
    // a method with this argument initiates compare with current state.
    //
    public bool CheckGoalAchieved(bool isGameOnGoing, bool shouldReport = true)
    {
        // Create array and change result accordingly
        bool[] resultArray = new bool[3];

        // Check Success if the world is visible
        if (vp.enableWorld2)
        {
            resultArray[0] = CheckGoalAchievedByWorld(2, isGameOnGoing);
            ChangeColorOfWorld(2, resultArray[0]);
            // hbm is notified on every check where the world matches, not only when its result
            // changes.
            if (resultArray[0] == true && hbm != null)
            {
                hbm.SingleGoalAchieved(0);
            }
        }
        else
        {
            resultArray[0] = true;
        }
        if (vp.enableWorld3)
        {
            resultArray[1] = CheckGoalAchievedByWorld(3, isGameOnGoing);
            ChangeColorOfWorld(3, resultArray[1]);
            if (resultArray[1] == true && hbm != null)
            {
                hbm.SingleGoalAchieved(1);
            }
        }
        else
        {
            resultArray[1] = true;
        }
        if (vp.enableWorld4)
        {
            resultArray[2] = CheckGoalAchievedByWorld(4, isGameOnGoing);
            ChangeColorOfWorld(4, resultArray[2]);
            if (resultArray[2] == true && hbm != null)
            {
                hbm.SingleGoalAchieved(2);
            }
        }
        else
        {
            resultArray[2] = true;
        }

        // If all of three results are true, report to stageManager
        if (resultArray[0] && resultArray[1] && resultArray[2])
        {
            if (shouldReport)
            {
                sm.AfterGoalAchieved();
            }
            return true;
        }
        return false;
    }

    //
    // Returns true when the present ICC is equal to goalICC.
    //
    public bool CheckGoalAchievedByWorld(int worldNum, bool isGameOnGoing)
    {
        bool result = true;

        // Create array of presentICC
        GameObject world = GameObject.Find("World" + worldNum);
        // Throws when the world object is missing or inactive, since GameObject.Find skips
        // inactive objects.
        if (world == null)
            throw new System.NullReferenceException();
        ItemComponentByPosition[,] presentICBPArray = new ItemComponentByPosition[11, 11];
        for (int row = 0; row < 11; row++)
        {
            for (int col = 0; col < 11; col++)
            {
                presentICBPArray[row, col] = new ItemComponentByPosition();
                presentICBPArray[row, col].ICList = new List<ItemComponent>();
            }
        }

        // With two or fewer children no items are scanned, so the present grid stays empty.
        if (world.transform.childCount > 2)
        {
            for (int i = 0; i < world.transform.childCount; i++)
            {
                Transform Item = world.transform.GetChild(i);
                if (Item.tag.Equals("ITEM"))
                {
                    for (int j = 0; j < Item.childCount; j++)
                    {
                        Transform IC = Item.GetChild(j);
                        if (IC.tag.Equals("IC"))
                        {
                            // Only the name matters for comparison, so no texture is loaded.
                            ItemComponent newIC = new ItemComponent(null, IC.name);
                            // Cell = item local position + IC local position, each truncated
                            // toward zero by the int cast. For example item (3, 4) with IC (1, −1)
                            // gives cell (4, 3), and 2.9 becomes 2. A sum outside 0–10 throws
                            // IndexOutOfRangeException.
                            int x = (int)Item.localPosition.x + (int)IC.localPosition.x;
                            int y = (int)Item.localPosition.y + (int)IC.localPosition.y;
                            presentICBPArray[x, y].ICList.Add(newIC);
                        }
                    }
                }
            }
        }

        // Compare ICBP
        for (int row = 0; row < 11; row++)
        {
            for (int col = 0; col < 11; col++)
            {
                // First pass: every goal name must occur in the same present cell. The second pass
                // checks the reverse. Together they compare each cell as a set of names, so goal
                // {A} matches present {A, A}.
                if (GoalICCArray[worldNum - 2].ICBPArray[row, col].ICList.Count > 0)
                {
                    foreach (ItemComponent goalIC in GoalICCArray[worldNum - 2].ICBPArray[row, col].ICList)
                    {
                        if (presentICBPArray[row, col].ICList.Count == 0)
                        {
                            result = false;
                        }
                        bool hasThatIC = false;
                        foreach (ItemComponent presentIC in presentICBPArray[row, col].ICList)
                        {
                            if (presentIC.ItemComponentName.Equals(goalIC.ItemComponentName))
                            {
                                hasThatIC = true;
                            }
                        }
                        if (hasThatIC == false)
                        {
                            result = false;
                        }
                    }
                }

                if (presentICBPArray[row, col].ICList.Count > 0)
                {
                    foreach (ItemComponent presentIC in presentICBPArray[row, col].ICList)
                    {
                        if (GoalICCArray[worldNum - 2].ICBPArray[row, col].ICList.Count == 0)
                        {
                            result = false;
                        }
                        bool isInGoalICCArray = false;
                        foreach (ItemComponent goalIC in GoalICCArray[worldNum - 2].ICBPArray[row, col].ICList)
                        {
                            if (goalIC.ItemComponentName.Equals(presentIC.ItemComponentName))
                            {
                                isInGoalICCArray = true;
                            }
                        }
                        if (isInGoalICCArray == false)
                        {
                            result = false;
                        }
                    }
                }
            }
        }

        // When the result of this world changes, play a sound and report a single goal.
        if (result != this.resultArray[worldNum - 2])
        {
            if (result == true)
            {
                if (isGameOnGoing)
                {
                    asrc.clip = SOUND_GOAL_ACHIEVED;
                }
                // Reaching a world's goal deselects the currently selected item before
                // StageManager is told.
                if (st.curSelectedItem != null && st.curSelectedItem.GetComponent<Item>().isSelected)
                {
                    st.curSelectedItem.GetComponent<Item>().SetIsSelected(false, true);
                }
                sm.AfterSingleGoalAchieved(worldNum);
            }
            else
            {
                // The failure sound plays only when a matched world stops matching.
                asrc.clip = SOUND_GOAL_FAILED;
            }
            asrc.Play();
            this.resultArray[worldNum - 2] = result;
        }

        return result;
    }

    private void ChangeColorOfWorld(int worldNum, bool isGoalAchieved)
    {
        Color gridColor;
        Color itemColor;
        Color directionColor;

        if (isGoalAchieved)
        {
            gridColor = achievedGridColor;
            itemColor = achievedItemColor;
            directionColor = achievedDirectionColor;
        }
        else
        {
            gridColor = idleGridColor;
            itemColor = idleItemColor;
            directionColor = idleDirectionColor;
        }

        // Change grid and background
        Transform worldTransform = GameObject.Find("World" + worldNum).transform;
        for (int i = 0; i < worldTransform.childCount; i++)
        {
            Transform fetchedTransform = worldTransform.GetChild(i);
            // The grid is recognized by its name, items by the ITEM tag.
            if (fetchedTransform.name.Equals("Grid"))
            {
                SpriteRenderer spriteRenderer = fetchedTransform.GetComponent<SpriteRenderer>();
                spriteRenderer.color = gridColor;
            }
            else if (fetchedTransform.tag.Equals("ITEM"))
            {
                // The default color is always updated, but IC sprites are tinted only when the
                // item is unselected, so a selected item keeps its current sprite colors.
                fetchedTransform.GetComponent<Item>().SetDefaultItemColor(itemColor);
                if (fetchedTransform.GetComponent<Item>().isSelected == false)
                {
                    for (int j = 0; j < fetchedTransform.childCount; j++)
                    {
                        if (fetchedTransform.GetChild(j).tag.Equals("IC"))
                        {
                            SpriteRenderer spriteRenderer = fetchedTransform.GetChild(j).GetComponent<SpriteRenderer>();
                            spriteRenderer.color = itemColor;
                        }
                    }
                }
            }
        }

        // Change direction
        if (worldNum == 2)
        {
            GameObject.Find("Direction Top").GetComponent<SpriteRenderer>().color = directionColor;
        }
        else if (worldNum == 3)
        {
            GameObject.Find("Direction Left").GetComponent<SpriteRenderer>().color = directionColor;
        }
        else if (worldNum == 4)
        {
            GameObject.Find("Direction Front").GetComponent<SpriteRenderer>().color = directionColor;
        }
    }

    //
    // Searches specified txt file and loads the file as a stage
    // Automatically removes the last character
    //
    private void LoadFileAsStage(string fileName)
    {
        TextAsset textAsset = (TextAsset)Resources.Load("Stages/" + fileName);

        // Return if there is no such stage
        if (textAsset == null)
        {
            return;
        }

        string fileText = textAsset.text;
        // Drops the final character of the whole text, such as a trailing newline, before
        // splitting on '\n'. An empty asset makes Substring throw.
        string[] linesInFile = fileText.Substring(0, fileText.Length - 1).Split('\n');
        // Check the first line of script
        // If the first line is not "QUAD", throw an exception
        if (!linesInFile[0].Substring(0, 4).Equals("QUAD"))
        {
            throw new System.FormatException("Wrong format");
        }

        int worldNum = 0;
        // Check the format of the file and add ICs to GoalICCArray appropriately
        foreach (string line in linesInFile)
        {
            // The first line is parsed by this loop too. Any line shorter than four characters
            // throws in Substring, and a line starting with QUAD needs a sixth character for the
            // IsNumber check. For example "QUAD 1" sets worldNum to 1.
            if (line.Substring(0, 4).Equals("QUAD") && char.IsNumber(line, 5))
            {
                worldNum = int.Parse(line.Substring(5, 1));
            }
            else if (char.IsNumber(line, 0) && char.IsNumber(line, 1) && char.IsNumber(line, 2) && char.IsNumber(line, 3))
            {
                int row = int.Parse(line.Substring(0, 2));
                int col = int.Parse(line.Substring(2, 2));
                string[] ICNames = line.Substring(5).Split(' ');
                foreach (string ICName in ICNames)
                {
                    // Each name is cut to its first four characters, which also select the texture
                    // under Textures/IC.
                    ItemComponent IC = new ItemComponent((Texture2D)Resources.Load("Textures/IC/" + ICName.Substring(0, 4)), ICName.Substring(0, 4));
                    // The header digit is used directly as the index, so it must be 0–2. Data
                    // lines before any header fill index 0, which is World2's goal.
                    GoalICCArray[worldNum].ICBPArray[row, col].ICList.Add(IC);

                }
            }
            else
            {
                throw new System.FormatException("Wrong format");
            }
        }
    }

    /// <summary>
    /// Returns the live field, not a copy, so callers see later updates and any writes they make
    /// change it.
    /// </summary>
    public bool[] GetResultArray()
    {
        return resultArray;
    }
}
