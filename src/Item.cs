/*
 * Base component for grid items: on waking it builds five size steps of component lists from a
 * text resource, shows step 0, and spawns pivot markers as children. Selection passes those
 * markers, a camera and the transform to shared canvas pivots and to the delete and move handles.
 * A drag goes through ResizeItem, which bound-checks the step, swaps the shown step, shifts the
 * position, and lets the subclass collider and the RectTransform follow by the same count. curSize
 * and ICCArray are the state that ties these steps together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    /// <summary>
    /// Chooses which pivots are created, shown and measured, and which axes the collider and
    /// RectTransform grow along.
    /// </summary>
    public ItemScalingType scalingType;

    /// <summary>
    /// SetAllPivotTrans fills only the set matching scalingType; the other fields keep whatever the
    /// inspector assigned.
    /// </summary>
    public Transform pivotTransLT, pivotTransLB, pivotTransRT, pivotTransRB;
    public Transform pivotTransL, pivotTransR, pivotTransT, pivotTransB;
    /// <summary>
    /// Each copy must carry a RectTransform, because SetAllPivotTrans reads one from every
    /// instance.
    /// </summary>
    public GameObject pivotTransPrefab;

    /// <summary>
    /// Static, so this one opaque white is shared by every item and is applied on selection and
    /// after each resize.
    /// </summary>
    public static Color selectedItemColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// The index is the size step from 0 to 4; each entry holds an 11 by 11 grid of component lists
    /// filled by LoadFileAsItem.
    /// </summary>
    public ItemComponentCombination[] ICCArray { get; set; } // Size, ItemComponentList
    /// <summary>
    /// ReturnToShelf does nothing while this is null.
    /// </summary>
    public ItemOnShelf ParentItemOnShelf { get; set; }

    /// <summary>
    /// Serves both as the resource file name under Items and as the exact key the polygon
    /// subclasses match to choose vertex moves.
    /// </summary>
    public string itemName;

    /// <summary>
    /// Stays null when the Game Manager object has no GoalManager, which skips the idle colour and
    /// the goal checks.
    /// </summary>
    private GoalManager goalManager;
    private ScreenTouch screenTouch;
    private MainCanvas mainCanvas;
    private DeleteHandle deleteHandle;
    private MoveHandle moveHandle;
    /// <summary>
    /// Set from the goal manager's idle colour in Awake, otherwise left at the default Color value;
    /// used for unselected components.
    /// </summary>
    private Color defaultItemColor;
    /// <summary>
    /// The size step on screen and the index into ICCArray, kept within 0 to 4 by ResizeItem; it
    /// starts at 0, matching the step Awake shows.
    /// </summary>
    private int curSize;
    /// <summary>
    /// Both start at 0, so the first Update plays the sound whenever the item does not sit at the
    /// local origin.
    /// </summary>
    private float lastX, lastY;
    private AudioSource asrc;

    [HideInInspector]
    public bool isSelected;

    /// <summary>
    /// Order matters here: the idle colour must be set before components are shown, and
    /// InitializeItem must allocate the grids before LoadFileAsItem fills them.
    /// </summary>
    private void Awake()
    {
        GameObject gm = GameObject.Find("Game Manager");
        screenTouch = gm.GetComponent<ScreenTouch>();
        if (gm.GetComponent<GoalManager>())
        {
            goalManager = gm.GetComponent<GoalManager>();
        }

        mainCanvas = GameObject.Find("Main Canvas").GetComponent<MainCanvas>();
        if (GameObject.Find("Delete Handle").GetComponent<DeleteHandle>())
        {
            deleteHandle = GameObject.Find("Delete Handle").GetComponent<DeleteHandle>();
        }
        if (GameObject.Find("Move Handle").GetComponent<MoveHandle>())
        {
            moveHandle = GameObject.Find("Move Handle").GetComponent<MoveHandle>();
        }

        if (goalManager != null)
        {
            SetDefaultItemColor(goalManager.idleItemColor);
        }

        InitializeItem();

        LoadFileAsItem(itemName);
        // Step 0 is shown because curSize starts at 0, and later swaps destroy by curSize.
        ICCArray[0].ShowAllIC(transform, defaultItemColor);

        asrc = GetComponent<AudioSource>();
        SetAllPivotTrans();
    }

    /// <summary>
    /// Plays the item's sound on each frame whose local position differs from the last recorded
    /// one, then records the new position.
    /// </summary>
    void Update()
    {
        if (lastX != transform.localPosition.x || lastY != transform.localPosition.y)
        {
            asrc.Play();
            lastX = transform.localPosition.x;
            lastY = transform.localPosition.y;
        }
    }

    public void InitializeItem()
    {
        // Five steps, matching the 0 to 4 range that ResizeItem enforces and the SIZE 1 to 5
        // headers the loader maps onto.
        ICCArray = new ItemComponentCombination[5];
        for (int i = 0; i < 5; i++) // 0th Index -> The smallest item -> 4th Index -> The largest item
        {
            ItemComponentCombination newICC = new ItemComponentCombination();

            // Each step gets 11 by 11 cells, so positions read from the file must be 0 to 10 on
            // each axis.
            newICC.ICBPArray = new ItemComponentByPosition[11, 11];
            for (int j = 0; j < 11; j++)
            {
                for (int k = 0; k < 11; k++)
                {
                    newICC.ICBPArray[j, k] = new ItemComponentByPosition();
                    newICC.ICBPArray[j, k].ICList = new List<ItemComponent>();
                }
            }

            ICCArray[i] = newICC;
        }
    }

    public void LoadFileAsItem(string fileName)
    {
        // Resources.Load returns null when no asset of that name exists, and the next line then
        // throws.
        TextAsset t = Resources.Load<TextAsset>("Items" + "/" + fileName);
        string s = t.text;
        // The last character is dropped before splitting on '\n', so a file ending in a newline
        // yields no empty final line, which would fail the Substring(0, 4) checks.
        string[] lines = s.Substring(0, s.Length - 1).Split('\n');

        // First line
        if (!lines[0].Substring(0, 4).Equals("SIZE"))
        {
            // A file must open with a SIZE header, otherwise nothing is loaded.
            throw new System.FormatException("Wrong format");
        }

        // Every component line lands in whichever step the latest SIZE header selected.
        int curSizeToLoadIn = 0;
        foreach (string line in lines)
        {
            // A header has SIZE at 0..3, any character at index 4, and one digit at index 5; SIZE
            // 3 selects step 2, and only digits 1 to 5 give indexes that ICCArray has.
            if (line.Substring(0, 4).Equals("SIZE") && char.IsNumber(line, 5))
            {
                // Select size to load in
                curSizeToLoadIn = int.Parse(line.Substring(5, 1)) - 1;
            }
            else if (char.IsNumber(line, 0) && char.IsNumber(line, 1) && char.IsNumber(line, 2) && char.IsNumber(line, 3))
            {
                // A component line starts with two digits for x and two for y, so 0510 fills cell
                // (5, 10); from index 5 onward comes a space-separated list of entries.
                int posX = int.Parse(line.Substring(0, 2));
                int posY = int.Parse(line.Substring(2, 2));

                foreach (string entry in line.Substring(5).Split(' '))
                {
                    // Only the first four characters of each entry name the texture under
                    // Textures/IC and the component, so an entry shorter than four characters,
                    // such as an empty one from a doubled space, throws.
                    ItemComponent curITC = new ItemComponent(Resources.Load<Texture2D>("Textures/IC/" + entry.Substring(0, 4)), entry.Substring(0, 4));
                    ICCArray[curSizeToLoadIn].ICBPArray[posX, posY].ICList.Add(curITC);
                }
            }
            else
            {
                // Any line that is neither a header nor a component line aborts the rest of the
                // load.
                throw new System.FormatException("Wrong format");
            }
        }
    }

    /// <summary>
    /// Creates child markers anchored at the corners for OVERALL or at the edge midpoints for the
    /// linear types, each pushed outward by a margin; for example, the LT marker sits at (-0.15,
    /// 0.25) from its corner.
    /// </summary>
    private void SetAllPivotTrans()
    {
        switch (scalingType)
        {
            case ItemScalingType.OVERALL:
                GameObject newPivotTransLT = Instantiate(pivotTransPrefab, transform);
                RectTransform rtLT = newPivotTransLT.GetComponent<RectTransform>();
                // Min and max anchors are set equal, so each marker stays a point tied to its
                // corner and follows it as the item's RectTransform grows.
                rtLT.anchorMax = new Vector2(0, 1);
                rtLT.anchorMin = new Vector2(0, 1);
                rtLT.anchoredPosition = new Vector2(gridWidth - overallMargin, gridWidth + overallMargin);
                pivotTransLT = newPivotTransLT.transform;

                GameObject newPivotTransLB = Instantiate(pivotTransPrefab, transform);
                RectTransform rtLB = newPivotTransLB.GetComponent<RectTransform>();
                rtLB.anchorMax = new Vector2(0, 0);
                rtLB.anchorMin = new Vector2(0, 0);
                rtLB.anchoredPosition = new Vector2(gridWidth - overallMargin, gridWidth - overallMargin);
                pivotTransLB = newPivotTransLB.transform;

                GameObject newPivotTransRT = Instantiate(pivotTransPrefab, transform);
                RectTransform rtRT = newPivotTransRT.GetComponent<RectTransform>();
                rtRT.anchorMax = new Vector2(1, 1);
                rtRT.anchorMin = new Vector2(1, 1);
                rtRT.anchoredPosition = new Vector2(gridWidth + overallMargin, gridWidth + overallMargin);
                pivotTransRT = newPivotTransRT.transform;

                GameObject newPivotTransRB = Instantiate(pivotTransPrefab, transform);
                RectTransform rtRB = newPivotTransRB.GetComponent<RectTransform>();
                rtRB.anchorMax = new Vector2(1, 0);
                rtRB.anchorMin = new Vector2(1, 0);
                rtRB.anchoredPosition = new Vector2(gridWidth + overallMargin, gridWidth - overallMargin);
                pivotTransRB = newPivotTransRB.transform;

                break;

            case ItemScalingType.VERTICAL:
                GameObject newPivotTransT = Instantiate(pivotTransPrefab, transform);
                RectTransform rtT = newPivotTransT.GetComponent<RectTransform>();
                rtT.anchorMax = new Vector2(0.5f, 1);
                rtT.anchorMin = new Vector2(0.5f, 1);
                // linearMargin 0.5 puts this marker at (0.05, 0.55) from the top-centre anchor,
                // further out than the corner markers at margin 0.2.
                rtT.anchoredPosition = new Vector2(gridWidth, gridWidth + linearMargin);
                pivotTransT = newPivotTransT.transform;

                GameObject newPivotTransB = Instantiate(pivotTransPrefab, transform);
                RectTransform rtB = newPivotTransB.GetComponent<RectTransform>();
                rtB.anchorMax = new Vector2(0.5f, 0);
                rtB.anchorMin = new Vector2(0.5f, 0);
                rtB.anchoredPosition = new Vector2(gridWidth, gridWidth - linearMargin);
                pivotTransB = newPivotTransB.transform;

                break;

            case ItemScalingType.HORIZONTAL:
                GameObject newPivotTransL = Instantiate(pivotTransPrefab, transform);
                RectTransform rtL = newPivotTransL.GetComponent<RectTransform>();
                rtL.anchorMax = new Vector2(0, 0.5f);
                rtL.anchorMin = new Vector2(0, 0.5f);
                rtL.anchoredPosition = new Vector2(gridWidth - linearMargin, gridWidth);
                pivotTransL = newPivotTransL.transform;

                GameObject newPivotTransR = Instantiate(pivotTransPrefab, transform);
                RectTransform rtR = newPivotTransR.GetComponent<RectTransform>();
                rtR.anchorMax = new Vector2(1, 0.5f);
                rtR.anchorMin = new Vector2(1, 0.5f);
                rtR.anchoredPosition = new Vector2(gridWidth + linearMargin, gridWidth);
                pivotTransR = newPivotTransR.transform;

                break;
        }
    }

    /// <summary>
    /// Requires a child named Camera under the item's parent; that camera and the pivot transforms
    /// are handed to each canvas pivot and handle.
    /// </summary>
    public void SetIsSelected(bool selected, bool shouldCheckGoalAchieved = true)
    {
        isSelected = selected;
        Camera cam = transform.parent.Find("Camera").GetComponent<Camera>();

        switch (scalingType)
        {
            case ItemScalingType.OVERALL:
                mainCanvas.pivotLT.ChangeMaySetActive(selected, cam, pivotTransLT, transform);
                mainCanvas.pivotLB.ChangeMaySetActive(selected, cam, pivotTransLB, transform);
                mainCanvas.pivotRT.ChangeMaySetActive(selected, cam, pivotTransRT, transform);
                mainCanvas.pivotRB.ChangeMaySetActive(selected, cam, pivotTransRB, transform);
                // The handles receive two opposite pivots: LB and RT here, and B and T or L and R
                // in the linear cases.
                deleteHandle.ChangeMaySetActive(selected, cam, pivotTransLB, pivotTransRT, transform);
                moveHandle.ChangeMaySetActive(selected, cam, pivotTransLB, pivotTransRT, transform);
                break;

            case ItemScalingType.VERTICAL:
                mainCanvas.pivotT.ChangeMaySetActive(selected, cam, pivotTransT, transform);
                mainCanvas.pivotB.ChangeMaySetActive(selected, cam, pivotTransB, transform);
                deleteHandle.ChangeMaySetActive(selected, cam, pivotTransB, pivotTransT, transform);
                moveHandle.ChangeMaySetActive(selected, cam, pivotTransB, pivotTransT, transform);
                break;

            case ItemScalingType.HORIZONTAL:
                mainCanvas.pivotL.ChangeMaySetActive(selected, cam, pivotTransL, transform);
                mainCanvas.pivotR.ChangeMaySetActive(selected, cam, pivotTransR, transform);
                deleteHandle.ChangeMaySetActive(selected, cam, pivotTransL, pivotTransR, transform);
                moveHandle.ChangeMaySetActive(selected, cam, pivotTransL, pivotTransR, transform);
                break;
        }

        // The goal check runs before recolouring, and callers pass false to skip it.
        if (shouldCheckGoalAchieved && goalManager != null) goalManager.CheckGoalAchieved(true, false);

        // Selecting recolours the current step's components with flag 1 and the shared colour,
        // while deselecting uses flag 0 and the default colour.
        if (selected)
        {
            ICCArray[curSize].SetAllSelected(1, selectedItemColor); // Start with 1
        }
        else
        {
            ICCArray[curSize].SetAllSelected(0, defaultItemColor);
        }

    }

    /// <summary>
    /// Left and bottom pivots flip the sign so that dragging outward grows the item: an L drag with
    /// deltaX -1 gives sizeDelta 1, and corner pivots read only deltaX.
    /// </summary>
    public void ResizeItem(int deltaX, int deltaY, GameObject pivot)
    {
        Transform targetTrans = null;
        PivotType pivotType = pivot.GetComponent<Pivot>().pivotType;
        int sizeDelta = 0;

        switch (pivotType)
        {
            case PivotType.LT:
                targetTrans = pivotTransLT;
                sizeDelta = -deltaX;
                break;
            case PivotType.LB:
                targetTrans = pivotTransLB;
                sizeDelta = -deltaX;
                break;
            case PivotType.RT:
                targetTrans = pivotTransRT;
                sizeDelta = deltaX;
                break;
            case PivotType.RB:
                targetTrans = pivotTransRB;
                sizeDelta = deltaX;
                break;
            case PivotType.L:
                targetTrans = pivotTransL;
                sizeDelta = -deltaX;
                break;
            case PivotType.R:
                targetTrans = pivotTransR;
                sizeDelta = deltaX;
                break;
            case PivotType.T:
                targetTrans = pivotTransT;
                sizeDelta = deltaY;
                break;
            case PivotType.B:
                targetTrans = pivotTransB;
                sizeDelta = -deltaY;
                break;
        }

        // The new step must stay within 0 to 4 and the dragged edge inside the grid, otherwise
        // nothing changes and no sound plays.
        if (curSize + sizeDelta >= 0 && curSize + sizeDelta <= 4 && CheckResizeItemAvailable(deltaX, deltaY, pivotType))
        {
            asrc.Play();

            // The old step is destroyed under the old index before curSize moves, and then the new
            // index is shown.
            ICCArray[curSize].DestroyAllIC();
            curSize += sizeDelta;
            ICCArray[curSize].ShowAllIC(transform, defaultItemColor);

            GoalManager gm = GameObject.Find("Game Manager").GetComponent<GoalManager>();

            // Adjust the item position
            float segPosX = 0, segPosY = 0;

            // Left and bottom pivots move the origin by the drag so the opposite edge stays put:
            // an L drag of -1 shifts x by -1 as the width grows by 1, while right and top pivots
            // leave the origin.
            if (pivotType == PivotType.L || pivotType == PivotType.LB || pivotType == PivotType.LT)
            {
                segPosX = deltaX;
            }
            if (pivotType == PivotType.B || pivotType == PivotType.LB || pivotType == PivotType.RB)
            {
                segPosY = deltaY;
            }
            
            transform.position = new Vector2(transform.position.x + segPosX, transform.position.y + segPosY);

            // The collider and the RectTransform follow by the same step count, and
            // CheckResizeItemAvailable reads the new RectTransform size on the next drag.
            ChangeColliderSize(sizeDelta);
            ChangeRectTransformSize(sizeDelta);

            // The newly shown step is coloured as selected whatever isSelected holds.
            ICCArray[curSize].SetAllSelected(1, selectedItemColor);
        }
    }

    /// <summary>
    /// Called only after curSize has changed, and sizeDelta may be negative.
    /// </summary>
    public abstract void ChangeColliderSize(int sizeDelta); // Item size setter. It will differentiate each item type (triangle, parallelogram, etc.).

    /// <summary>
    /// Treats the local position as the bottom-left corner and adds the RectTransform size to get
    /// the top-right. Left and bottom edges must land within 0..GRID_SIZE-1 and right and top edges
    /// within 1..GRID_SIZE, so an edge at x 0 dragged by -1 fails.
    /// </summary>
    public bool CheckResizeItemAvailable(int deltaX, int deltaY, PivotType pivotType)
    {
        Vector2 leftBottomPoint = transform.localPosition;
        Vector2 rightTopPoint = leftBottomPoint + GetComponent<RectTransform>().sizeDelta;

        switch (pivotType)
        {
            case PivotType.LT:
                if (leftBottomPoint.x + deltaX >= 0 && rightTopPoint.y + deltaY >= 1 && leftBottomPoint.x + deltaX <= ScreenTouch.GRID_SIZE - 1 && rightTopPoint.y + deltaY <= ScreenTouch.GRID_SIZE) return true;
                break;
            case PivotType.LB:
                if (leftBottomPoint.x + deltaX >= 0 && leftBottomPoint.y + deltaY >= 0 && leftBottomPoint.x + deltaX <= ScreenTouch.GRID_SIZE - 1 && leftBottomPoint.y + deltaY <= ScreenTouch.GRID_SIZE - 1) return true;
                break;
            case PivotType.RT:
                if (rightTopPoint.x + deltaX >= 1 && rightTopPoint.y + deltaY >= 1 && rightTopPoint.x + deltaX <= ScreenTouch.GRID_SIZE && rightTopPoint.y + deltaY <= ScreenTouch.GRID_SIZE) return true;
                break;
            case PivotType.RB:
                if (rightTopPoint.x + deltaX >= 1 && leftBottomPoint.y + deltaY >= 0 && rightTopPoint.x + deltaX <= ScreenTouch.GRID_SIZE && leftBottomPoint.y + deltaY <= ScreenTouch.GRID_SIZE - 1) return true;
                break;
            case PivotType.L:
                if (leftBottomPoint.x + deltaX >= 0 && leftBottomPoint.x + deltaX <= ScreenTouch.GRID_SIZE - 1) return true;
                break;
            case PivotType.R:
                if (rightTopPoint.x + deltaX >= 1 && rightTopPoint.x + deltaX <= ScreenTouch.GRID_SIZE) return true;
                break;
            case PivotType.T:
                if (rightTopPoint.y + deltaY >= 1 && rightTopPoint.y + deltaY <= ScreenTouch.GRID_SIZE) return true;
                break;
            case PivotType.B:
                if (leftBottomPoint.y + deltaY >= 0 && leftBottomPoint.y + deltaY <= ScreenTouch.GRID_SIZE - 1) return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Keeps the RectTransform's size in step with the collider on the axes scalingType names,
    /// since the bound check measures the item from it.
    /// </summary>
    private void ChangeRectTransformSize(int sizeDelta)
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (scalingType == ItemScalingType.OVERALL)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x + sizeDelta, rt.sizeDelta.y + sizeDelta);
        }
        else if (scalingType == ItemScalingType.VERTICAL)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + sizeDelta);
        }
        else if (scalingType == ItemScalingType.HORIZONTAL)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x + sizeDelta, rt.sizeDelta.y);
        }
    }

    /// <summary>
    /// size must be 0 to 4, the range of ICCArray.
    /// </summary>
    public GameObject RequestFloatingItem(int size)
    {
        return ICCArray[size].CreateFloatingItem();
    }

    /// <summary>
    /// Gives one unit back to the count of the shelf the item came from.
    /// </summary>
    public void ReturnToShelf()
    {
        if (ParentItemOnShelf != null)
        {
            ParentItemOnShelf.ChangeItemCount(1);
        }
    }

    public void SetDefaultItemColor(Color color)
    {
        defaultItemColor = color;
    }

    /// <summary>
    /// Projects each pivot of the current scaling type to screen space through targetCam and
    /// returns the smallest distance to touchPos.
    /// </summary>
    public float GetClosestPivotDistance(Camera targetCam, Vector2 touchPos)
    {
        List<float> distanceList = new List<float>();
        switch (scalingType)
        {
            case ItemScalingType.OVERALL:
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransLT.position), touchPos));
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransLB.position), touchPos));
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransRT.position), touchPos));
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransRB.position), touchPos));
                break;

            case ItemScalingType.VERTICAL:
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransT.position), touchPos));
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransB.position), touchPos));
                break;

            case ItemScalingType.HORIZONTAL:
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransL.position), touchPos));
                distanceList.Add(Vector2.Distance(targetCam.WorldToScreenPoint(pivotTransR.position), touchPos));
                break;
        }

        return distanceList.Min();
    }

    /// <summary>
    /// Static initialisers run in textual order, so gridWidth must stay above the margins that use
    /// it, giving overallMargin 0.2 and linearMargin 0.5.
    /// </summary>
    public static float gridWidth = 1 * 0.05f;
    public static float overallMargin = 4 * gridWidth;
    public static float linearMargin = 10 * gridWidth;
}
