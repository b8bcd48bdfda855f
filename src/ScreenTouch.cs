using System.Collections.Generic;
using UnityEngine;

public class ScreenTouch : MonoBehaviour
{
    public static float MAIN_CAM_MIN_POS = 5.0f;
    public static float MAIN_CAM_MAX_POS = 20.0f;
    public static float CAM_MIN_POS = 1.5f;
    public static float CAM_MAX_POS = 8.5f;
    public static float CAM_MIN_SIZE = 2.0f;
    public static float CAM_MAX_SIZE = 8.0f;
    public static int GRID_SIZE = 10;
    public static float WORLD1_CAM_THETA = 40f;
    public static float BASE_SCREEN_WIDTH = 1080f;
    public static float BASE_SCREEN_HEIGHT = 1920f;

    private const int RIGHT_TOP = 1;
    private const int INVALID = 5;

    /// <summary>
    /// Never set before MoveCamera1 runs, so the first call clamps from 0 up to at least
    /// MAIN_CAM_MIN_POS.
    /// </summary>
    private float MAIN_CAM_DIST; // Current distance of world1 camera.

    public bool isGuideOpened = false;

    public bool isTouchEnabled = true;                              // To activate touch event depending on situation.
    private int lastTouchedQuadrant = INVALID;                      // To save last touched quadrant; `INVALID` value means that any object has not been touched yet.
    private float lastDualTouchDist = 0f;                           // To save distance of last dual-touch event.
    private Vector2 lastPos = new Vector2(0f, 0f);                  // To save position of last single-touch event.
    private Vector2 mousePos = new Vector2(0f, 0f);                 // To save position of last MOUSE single-touch event.
    private MouseEventStatus curMouseStatus = MouseEventStatus.NONE;// To decide type of subsequent action performed by mouse cursor.

    private Transform focus; //This is focus of world 1 camera.

    private Viewport vp;

    private float pivotSafeDist = 90f; // Safe distance from a pivot when releasing an item.
    private bool successiveTouchEnabled = true;

    public bool isItemMoving = false; //true when an item's rigidbody is kinematic.

    [HideInInspector]
    public Transform curSelectedItem = null;
    private List<RaycastHit2D> lastHit2dList = new List<RaycastHit2D>();
    private int lastHit2dIndex = 0;

    private GoalManager gm;
    public bool isGameOver = false;
    private bool shouldCheckGoal;

    void Start()
    {
        focus = GameObject.Find("Focus").transform;
        vp = gameObject.GetComponent<Viewport>();
        gm = gameObject.GetComponent<GoalManager>();

        Transform t = GameObject.Find("World1").transform.Find("Camera");
        t.LookAt(focus);

        // Scales pivotSafeDist by the geometric-mean size of the screen against 1080x1920. Smaller
        // screens shrink it fully, larger ones only half as fast: at ratio 2 the factor is 1.5,
        // not 2.
        float ratio =
            Mathf.Sqrt(Screen.width * Screen.height) / Mathf.Sqrt(BASE_SCREEN_WIDTH * BASE_SCREEN_HEIGHT);
        if (ratio <= 1)
        {
            pivotSafeDist *= ratio;
        }
        else
        {
            pivotSafeDist *= (ratio + 1) / 2;
        }
    }

    void Update()
    {
        // The goal check is deferred to the next frame after an item is released, so the release
        // has been applied first.
        if (shouldCheckGoal)
        {
            if (gm!= null) { gm.CheckGoalAchieved(!isGameOver, true); }
            shouldCheckGoal = false;
        }

        if (!isTouchEnabled || isGameOver || isGuideOpened)
        {
            // Blocked input forgets the quadrant, so the next dual-touch cannot resume until a new
            // single touch picks a quadrant.
            lastTouchedQuadrant = INVALID;
            curMouseStatus = MouseEventStatus.NONE;
        }
        else if (Input.touchCount > 0)
        {
            curMouseStatus = MouseEventStatus.NONE;
            Touch t0 = Input.GetTouch(0);
            if (Input.touchCount == 1)// Single-touch
            {
                // The first single-touch frame after a pinch only clears the pinch state, so
                // lifting one finger does not count as a new tap or a drag.
                if (lastDualTouchDist != 0f)// Previous event was dual-touch.
                {
                    lastDualTouchDist = 0f;
                }
                else if (!isItemMoving)
                {
                    if (t0.phase == TouchPhase.Began)// First touch to screen.
                    {
                        lastTouchedQuadrant = vp.GetQuadrant(t0.position);

                        OnSingleFirstTouch(t0.position);
                    }
                    else// Successive single-touch event.
                    {
                        OnSingleSuccessiveTouch(t0.position);
                    }
                }
                // Updated even when nothing was handled, so the next drag delta is taken from this
                // frame's position.
                lastPos = t0.position;
            }
            else if (Input.touchCount >= 2)// Dual-touch
            {
                Touch t1 = Input.GetTouch(1);
                // Only when both fingers land in the same frame does the pinch target the quadrant
                // under the first finger. Otherwise it keeps the quadrant of the earlier single
                // touch.
                if (t0.phase == TouchPhase.Began && t1.phase == TouchPhase.Began)
                {
                    if (vp.GetQuadrant(t0.position) != lastTouchedQuadrant)
                    {
                        lastTouchedQuadrant = vp.GetQuadrant(t0.position);
                    }
                }
                // A zero distance marks "no pinch in progress", so a pinch whose fingers start
                // exactly together would restart on every frame.
                if (lastDualTouchDist == 0f && lastTouchedQuadrant != INVALID) // Dual-touch start!
                {
                    lastDualTouchDist = Vector2.Distance(t0.position, t1.position);
                }
                else if(lastDualTouchDist != 0f)// After start of dual-touch
                {
                    float curDist = Vector2.Distance(t0.position, t1.position);
                    string curWorldName = "World" + lastTouchedQuadrant;
                    Transform t = GameObject.Find(curWorldName).transform.Find("Camera");
                    if (t.GetComponent<Camera>().orthographic)
                    {
                      // Spreading the fingers by 100 px shrinks orthographicSize by 1, which zooms
                      // in, kept within CAM_MIN_SIZE..CAM_MAX_SIZE. Perspective cameras are not
                      // zoomed.
                      t.GetComponent<Camera>().orthographicSize =
                          Mathf.Clamp(t.GetComponent<Camera>().orthographicSize - (curDist - lastDualTouchDist) / 100f,
                          CAM_MIN_SIZE, CAM_MAX_SIZE);
                    }

                    lastDualTouchDist = curDist;
                    lastPos = t0.position;
                    if (isItemMoving)
                    {
                        isItemMoving = false;
                        shouldCheckGoal = true;
                    }
                }
            }
        }
        else if (curMouseStatus != MouseEventStatus.NONE)
        {
            // Mouse input reaches here only through OnMouseEvent, and real touches take priority
            // over it in the same frame.
            if (lastDualTouchDist != 0f)// Previous event was dual-touch.
            {
                lastDualTouchDist = 0f;
            }
            if (!isItemMoving)
            {
                if (curMouseStatus == MouseEventStatus.FIRST)// First single-touch to screen by mouse cursor.
                {
                    lastTouchedQuadrant = vp.GetQuadrant(mousePos);

                    OnSingleFirstTouch(mousePos);
                    // After the first mouse frame, later frames are treated as a drag until
                    // OnMouseEvent reports isDone.
                    curMouseStatus = MouseEventStatus.SUCCESIVE;
                }
                else if (curMouseStatus == MouseEventStatus.SUCCESIVE)//Successive single-touch event by mouse cursor.
                {
                    OnSingleSuccessiveTouch(mousePos);
                }
            }
            lastPos = mousePos;
        }
        else
        {
            // With no touch and no mouse, a moving item is released, and that release schedules
            // the goal check.
            lastDualTouchDist = 0f;
            if (isItemMoving)
            {
                isItemMoving = false;
                shouldCheckGoal = true;
            }
            curMouseStatus = MouseEventStatus.NONE;
        }
    }

    /// <description>
    /// Compares two lists and return true if those lists contain same elements. Sequences of the element is not compared.
    /// </description>
    bool CompareTwoLists(List<RaycastHit2D> list1, List<RaycastHit2D> list2)
    {
        // Matches by collider name, tag and world position rather than by reference, so hits on
        // the same objects from two raycasts count as equal. Each element of list2 removes at most
        // one match.
        if (list1.Count != list2.Count)//Baseic! Those two lists can't be same if element count are different.
        {
            return false;
        }
        //First, make a list that contains all same elements as list1.
        List<RaycastHit2D> tempList1 = new List<RaycastHit2D>();
        foreach (RaycastHit2D hit in list1)
        {
            tempList1.Add(hit);
        }
        foreach (RaycastHit2D hit2 in list2)
        {
            if (tempList1.Count != 0)
            {
                RaycastHit2D temp = new RaycastHit2D();
                foreach (RaycastHit2D hit1 in tempList1)
                {
                    if (hit1.collider.name.Equals(hit2.collider.name) && hit1.collider.tag.Equals(hit2.collider.tag))//Search for the same element using object's name, tag and position.
                    {
                        if (hit1.collider.transform.position.Equals(hit2.collider.transform.position))
                        {
                            temp = hit1;
                        }
                    }
                }

                // A default RaycastHit2D means no match was found. Removing it would take out
                // nothing useful.
                if (!temp.Equals(new RaycastHit2D()))
                {
                    tempList1.Remove(temp);
                }
            }
        }
        if (tempList1.Count == 0)//If two lists contain same elements, the temporary list will get empty.
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    /// <description>
    /// Move world1 camera as a single action.
    /// </description>
    void MoveCamera1(float distDelta)
    {
       // A drag of 25 px moves the camera 1 unit, clamped to MAIN_CAM_MIN_POS..MAIN_CAM_MAX_POS.
       MAIN_CAM_DIST = Mathf.Clamp(MAIN_CAM_DIST + distDelta / 25f, MAIN_CAM_MIN_POS, MAIN_CAM_MAX_POS);

       Transform t = GameObject.Find("World1").transform.Find("Camera");
       // Keeps only the horizontal direction, so the camera's yaw around the focus is preserved
       // while the distance changes.
       Vector3 temp = new Vector3(t.localPosition.x, 0f, t.localPosition.z).normalized;
       float x = MAIN_CAM_DIST * temp.x;
       float z = MAIN_CAM_DIST * temp.z;
       float xz = Mathf.Pow(Mathf.Pow(x, 2) + Mathf.Pow(z, 2), 0.5f);
       // Height is the horizontal distance times sin(40°), about 0.64. At distance 10 that gives y
       // ≈ 6.43.
       float y = xz * Mathf.Sin(WORLD1_CAM_THETA * Mathf.Deg2Rad);
       t.localPosition = new Vector3(x, y, z);
       t.LookAt(focus); 
    }

    /// <description>
    /// Handles single-touch event that is caused by first touch to screen.
    /// </description>
    void OnSingleFirstTouch(Vector2 curPos)
    {
        // Any earlier block on dragging is lifted on each new touch. It can be set again below in
        // the same call.
        successiveTouchEnabled = true;
        if (lastTouchedQuadrant != RIGHT_TOP && lastTouchedQuadrant != INVALID) //This code segment is for 2D game objects.
        {
            Camera curCam = GameObject.Find("World" + lastTouchedQuadrant).transform.Find("Camera").GetComponent<Camera>();
            LayerMask curLayer = LayerMask.GetMask("World" + lastTouchedQuadrant);
            // A zero direction turns the ray into a point test at the touched world position,
            // limited to this quadrant's layer.
            RaycastHit2D[] _hit2d = Physics2D.RaycastAll(curCam.ScreenToWorldPoint(curPos), Vector2.zero, 100f, curLayer);
            List<RaycastHit2D> hit2dList = new List<RaycastHit2D>();

            if (_hit2d.Length != 0)
            {
                //Remove duplicated RaycastHit2D results
                foreach (var item in _hit2d)
                {
                    // RaycastAll can return several hits on one object with multiple colliders, so
                    // each GameObject is kept once.
                    if (item.collider != null && item.collider.tag.Equals("ITEM"))
                    {
                        bool shouldAdd = true;
                        foreach (var itemCompare in hit2dList)
                        {
                            if (itemCompare.collider.gameObject.Equals(item.collider.gameObject))
                            {
                                shouldAdd = false;
                                break;
                            }
                        }
                        if (shouldAdd)
                        {
                            hit2dList.Add(item);
                        }
                    }
                }
            }

            if(hit2dList.Count != 0)
            {
                // Tapping the same stack of items again cycles to the next one. With 3 items the
                // index runs 0, 1, 2, 0.
                if (CompareTwoLists(hit2dList, lastHit2dList))
                {
                    lastHit2dIndex = (lastHit2dIndex + 1) % hit2dList.Count;
                }
                else//First touch to screen because this hit is different from lastHit2dList.
                {
                    lastHit2dList = hit2dList;
                    lastHit2dIndex = 0;
                }

                if (curSelectedItem != null) // Handling the case that distinct item is selected.
                {
                    if (curSelectedItem != hit2dList[lastHit2dIndex].collider.transform)
                    {
                        // When the tap lands close to a pivot of the item being released, dragging
                        // is blocked for this touch so the release doesn't also pan the view.
                        float dist = curSelectedItem.GetComponent<Item>().GetClosestPivotDistance(curCam, curPos);
                        if (dist < pivotSafeDist)
                        {
                            this.successiveTouchEnabled = false;
                        }
                        curSelectedItem.GetComponent<Item>().SetIsSelected(false);
                        curSelectedItem = null;
                    }
                }

                curSelectedItem = hit2dList[lastHit2dIndex].collider.transform;
                curSelectedItem.GetComponent<Item>().SetIsSelected(true, true);
            }
            else if (curSelectedItem != null)// Handling the case that there is no item where touch event occured.
            {
                float dist = curSelectedItem.GetComponent<Item>().GetClosestPivotDistance(curCam, curPos);
                if (dist < pivotSafeDist)
                {
                    this.successiveTouchEnabled = false;
                }
                curSelectedItem.GetComponent<Item>().SetIsSelected(false);
                curSelectedItem = null;
                isItemMoving = false;
            }
        }
        else if (curSelectedItem != null)//This code segment is for the world 1 view or no quadrant.
        {
            curSelectedItem.GetComponent<Item>().SetIsSelected(false);
            curSelectedItem = null;
            isItemMoving = false;
        }
    }

    /// <description>
    /// Handles single-touch event that is caused by successive touch to screen.
    /// </description>
    void OnSingleSuccessiveTouch(Vector2 curPos)
    {
        if (!successiveTouchEnabled)
        {
            return;
        }

        if (lastTouchedQuadrant == RIGHT_TOP) // This case is to control world 1 camera.
        {
            // A 500 px horizontal drag rotates the world1 camera by 1 radian around the vertical
            // axis. A rightward drag turns it the negative way.
            float theta = (curPos.x - lastPos.x) / -500f;

            Transform t = GameObject.Find("World1").transform.Find("Camera");
            float xVal = Mathf.Cos(theta) * t.localPosition.x - Mathf.Sin(theta) * t.localPosition.z;
            float zVal = Mathf.Sin(theta) * t.localPosition.x + Mathf.Cos(theta) * t.localPosition.z;
            t.localPosition = new Vector3(xVal, t.localPosition.y, zVal);
            t.LookAt(focus);
        }
        else if(lastTouchedQuadrant != INVALID)// This case is to control other world cameras.
        {
            string curWorldName = "World" + lastTouchedQuadrant;
            Transform t = GameObject.Find(curWorldName).transform.Find("Camera");
            Camera curCam = t.GetComponent<Camera>();
            // The drag is scaled by the viewport's smaller side in pixels, so moving the finger
            // across that side pans by orthographicSize world units in the opposite direction.
            float scale = Mathf.Min(Screen.width, Screen.height);
            float camRectSize = Mathf.Min(curCam.rect.width, curCam.rect.height);

            float deltaX = curCam.orthographicSize * (curPos.x - lastPos.x) / (-1f * scale * camRectSize);
            float deltaY = curCam.orthographicSize * (curPos.y - lastPos.y) / (-1f * scale * camRectSize);

            float _x = Mathf.Clamp((t.localPosition.x + deltaX), CAM_MIN_POS, CAM_MAX_POS);
            float _y = Mathf.Clamp((t.localPosition.y + deltaY), CAM_MIN_POS, CAM_MAX_POS);

            t.localPosition = new Vector3(_x, _y, t.localPosition.z);
        }
    }

    #region Methods that are called from other classes are listed here.
    /// <description>
    /// Return current selected item to shelf when it is over selectable range.
    /// </description>
    public void ReturnCurSelectedItemToShelf()
    {
        if (curSelectedItem != null)
        {
            Item curItem = curSelectedItem.GetComponent<Item>();
            curItem.SetIsSelected(false, true);
            curItem.ReturnToShelf();

            // The item's GameObject is destroyed immediately, so the cached hit list is cleared as
            // well; it would otherwise point to a destroyed collider.
            DestroyImmediate(curItem.gameObject);
            curSelectedItem = null;
            isItemMoving = false;
            lastHit2dList.Clear();
            lastHit2dIndex = 0;
        }
    }

    /// <description>
    /// Receives single-touch event data from Viewport class controlling world 1 camera.
    /// </description>
    public void OnMouseEvent(Vector3 eventPosition, bool isDone)
    {
        mousePos = eventPosition;
        if (isDone)
        {
            curMouseStatus = MouseEventStatus.NONE;
        }
        else
        {
            // Any non-final event moves NONE to FIRST, and anything already active to SUCCESIVE.
            // Update also advances FIRST to SUCCESIVE.
            curMouseStatus = curMouseStatus == MouseEventStatus.NONE ?
               MouseEventStatus.FIRST : MouseEventStatus.SUCCESIVE;
        }

    }

    #endregion
}
