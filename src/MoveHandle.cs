/*
 * Keeps an on-screen handle attached to the selected item and lets the player drag that item
 * across the grid. ChangeMaySetActive supplies the world camera, the item and its two pivot
 * transforms. Each LateUpdate projects a point derived from the pivots onto the UI camera, scales
 * the handle with the camera zoom and shows or hides it by viewport bounds. Drag callbacks move
 * the item in whole steps while ScreenTouch flags suppress ordinary touch handling, and the end of
 * a drag triggers a goal check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Vector2 handlePos = Vector2.zero;
    private ScreenTouch st;
    private bool maySetActive;
    private GoalManager gm;

    // For the Square Drawing option
    private Camera UICamera;
    private float floatingPosZ;

    private Vector3 defaultHandleScale;
    private Quaternion defaultRotation;

    /// <summary>
    /// Reference zoom and viewport height read from the World2 camera; the handle's scale is
    /// measured against them.
    /// </summary>
    private float defaultCameraSize;
    private float defaultViewportSize;

    public Camera curCam;
    private Transform curPivot1Trans;
    private Transform curPivot2Trans;

    private Transform curItem;

    private Image childImage;
    private Image parentImage;

    private Vector2 localTouchPos;

    private ItemScalingType curItemType;

    private void Start()
    {
        if (transform.childCount > 0)
        {
            childImage = transform.GetChild(0).GetComponent<Image>();
        }

        childImage.color = Item.selectedItemColor;
        parentImage = GetComponent<Image>();

        st = GameObject.Find("Game Manager").GetComponent<ScreenTouch>();

        gm = GameObject.Find("Game Manager").GetComponent<GoalManager>();
        UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        floatingPosZ = GameObject.Find("Item Floating Canvas").transform.position.z;

        defaultHandleScale = transform.localScale;
        defaultRotation = transform.localRotation;

        Camera childCam = GameObject.Find("World2").transform.Find("Camera").GetComponent<Camera>();
        defaultCameraSize = childCam.orthographicSize;
        defaultViewportSize = childCam.rect.height;
    }

    private void LateUpdate()
    {
        if (maySetActive)
        {
            if (curItemType == ItemScalingType.HORIZONTAL)
            {
                // Horizontal items get the handle centred 0.5 units below pivot 1, vertical ones
                // 0.5 units right of pivot 2, and others centred at pivot 1's height.
                handlePos = new Vector2((curPivot1Trans.position.x + curPivot2Trans.position.x) / 2f, curPivot1Trans.position.y - 0.5f);
            }
            else if (curItemType == ItemScalingType.VERTICAL)
            {
                handlePos = new Vector2(curPivot2Trans.position.x + 0.5f, (curPivot1Trans.position.y + curPivot2Trans.position.y) / 2f);
            }
            else
            {
                handlePos = new Vector2((curPivot1Trans.position.x + curPivot2Trans.position.x) / 2f, curPivot1Trans.position.y);
            }
            // World point to screen through the item's camera, then back to world through the UI
            // camera, so the handle sits over the item on the floating canvas.
            Vector2 pivotCenterToScreenPos = curCam.WorldToScreenPoint(handlePos);
            Vector2 pivotCenterToUIPos = UICamera.ScreenToWorldPoint(pivotCenterToScreenPos);

            if (curItemType == ItemScalingType.VERTICAL)
            {
                // Rotate the handle if the item is vertically stretchable(being rotated)
                Vector3 rotatedVector = defaultRotation.eulerAngles + new Vector3(0, 0, 90);
                transform.SetPositionAndRotation(new Vector3(pivotCenterToUIPos.x, pivotCenterToUIPos.y, floatingPosZ), Quaternion.Euler(rotatedVector));
            }
            else
            {
                transform.SetPositionAndRotation(new Vector3(pivotCenterToUIPos.x, pivotCenterToUIPos.y, floatingPosZ), defaultRotation);
            }

            // The scale moves only halfway toward the zoom: with the camera at half its default
            // size and the same viewport, ratio is 2 and the handle is 1.5 times its default size.
            float ratio = (defaultCameraSize / curCam.orthographicSize) * (curCam.rect.height / defaultViewportSize);
            transform.localScale = defaultHandleScale * (1 + ratio) / 2;

            Vector2 pivotCenterToViewportPos = curCam.WorldToViewportPoint(handlePos);
            // Visible only while the anchor point is strictly inside the viewport; hiding disables
            // the images rather than the GameObject, so LateUpdate keeps running and can show the
            // handle again.
            if (!GetActive())
            {
                if (pivotCenterToViewportPos.x < 1f && pivotCenterToViewportPos.x > 0f && pivotCenterToViewportPos.y < 1f && pivotCenterToViewportPos.y > 0f)
                {
                    ChangeActive(true);
                }
            }
            else
            {
                if (pivotCenterToViewportPos.x >= 1f || pivotCenterToViewportPos.x <= 0f || pivotCenterToViewportPos.y >= 1f || pivotCenterToViewportPos.y <= 0f)
                {
                    ChangeActive(false);
                }
            }
        }
        else
        {
            if (GetActive())
            {
                ChangeActive(false);
            }
        }
    }

    /// <summary>
    /// Must be called with real targets before maySetActive is true, since LateUpdate and the drag
    /// methods read all of them; curItem must carry an Item.
    /// </summary>
    public void ChangeMaySetActive(bool maySetActive, Camera curCam, Transform curPivot1Trans, Transform curPivot2Trans, Transform curItem)
    {
        this.maySetActive = maySetActive;
        this.curCam = curCam;
        this.curPivot1Trans = curPivot1Trans;
        this.curPivot2Trans = curPivot2Trans;
        this.curItem = curItem;
        curItemType = curItem.GetComponent<Item>().scalingType;
    }

    public void JustChangeMaySetActive(bool maySetActive)
    {
        this.maySetActive = maySetActive;
    }

    private void ChangeActive(bool active)
    {
        childImage.enabled = active;
        parentImage.enabled = active;
    }

    private bool GetActive()
    {
        if (parentImage.enabled)
        {
            return true;
        }
        return false;
    }

    // Methods for item dragging
    public void OnBeginDrag(PointerEventData data)
    {
        st.isTouchEnabled = false;
        st.isItemMoving = true;

        Vector3 pos = curCam.ScreenToWorldPoint(data.position);
        // Offset from the item's origin to the touch, kept so the item does not jump under the
        // finger.
        localTouchPos = new Vector3(pos.x - curItem.position.x, pos.y - curItem.position.y, floatingPosZ);
    }

    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        Vector3 pos = curCam.ScreenToWorldPoint(data.position);
        pos = new Vector3(pos.x, pos.y, floatingPosZ);

        Vector2 itemSize = curItem.GetComponent<RectTransform>().sizeDelta;
        Transform worldTrans = curItem.transform.parent;

        // Adding 0.5 before the int cast rounds non-negative values to the nearest unit, e.g. 3.6
        // becomes 4. The clamp keeps the item's full width inside the grid that starts at its
        // parent's position, and the outer cast truncates the result to a whole number.
        float newX = (int)Mathf.Clamp((int)(pos.x - localTouchPos.x + 0.5f), worldTrans.position.x, worldTrans.position.x + ScreenTouch.GRID_SIZE - itemSize.x);
        float newY = (int)Mathf.Clamp((int)(pos.y - localTouchPos.y + 0.5f), worldTrans.position.y, worldTrans.position.y + ScreenTouch.GRID_SIZE - itemSize.y);

        curItem.position = new Vector3(newX, newY, 0f);
    }

    public void OnEndDrag(PointerEventData data)
    {
        st.isTouchEnabled = true;

        if (gm != null)
        {
            // After each drag the goal is re-evaluated with the item's new position.
            gm.CheckGoalAchieved(true, true);
        }
    }

    // Methods for item scaling
    public void OnPointerDown(PointerEventData eventData)
    {
        st.isTouchEnabled = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        st.isTouchEnabled = true;
        st.isItemMoving = false;
    }
}
