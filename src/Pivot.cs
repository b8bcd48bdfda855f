/*
 * Screen-space resize handle that follows a corner of the item being edited and turns drags into
 * one-step ResizeItem calls. ChangeMaySetActive supplies the world camera, the tracked transform
 * and the item; until then maySetActive stays false and LateUpdate only keeps both images hidden.
 * Each frame the handle is projected from the world camera through the UI camera and scaled to the
 * current zoom. It is shown only while its point lies strictly inside that camera's viewport.
 * Pressing or dragging locks ScreenTouch touch; ending the drag unlocks it and rechecks goals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Pivot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public PivotType pivotType;

    private ScreenTouch st;
    private GoalManager gm;

	private Camera UICamera;
	private float floatingPosZ;

	private Vector3 defaultPivotScale;
	private float defaultCameraSize;
	private float defaultViewportSize;

    public Camera curCam;
    private Transform curPivotTrans;
    private Transform curItem;
    private Image childImage;
    private Image parentImage;
    private Vector2 lastPos;

	private bool maySetActive = false; // WorldCamera.cs의 값에 따라 결정

    private void Start()
    {
        if (transform.childCount > 0){
            childImage = transform.GetChild(0).GetComponent<Image>();
        }
        childImage.color = Item.selectedItemColor;
        parentImage = GetComponent<Image>();
        st = GameObject.Find("Game Manager").GetComponent<ScreenTouch>();
        gm = GameObject.Find("Game Manager").GetComponent<GoalManager>();
        UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        floatingPosZ = GameObject.Find("Item Floating Canvas").transform.position.z;

		//스케일 관련
		defaultPivotScale = transform.localScale;
		// World2's camera size and viewport height at start are the reference that later zoom
		// scaling is measured against.
		Camera defaultCam = GameObject.Find("World2").transform.Find("Camera").GetComponent<Camera>();
		defaultCameraSize = defaultCam.orthographicSize;
		defaultViewportSize = defaultCam.rect.height;
    }
    private void LateUpdate()
    {
		if (maySetActive)
		{
	        // The world point goes to screen pixels with the world camera, then back to a world
	        // point on the UI camera at the floating canvas depth.
	        Vector2 curPos = curCam.WorldToScreenPoint(curPivotTrans.position);
			Vector2 curPos2 = UICamera.ScreenToWorldPoint(curPos);
			transform.position = new Vector3(curPos2.x, curPos2.y, floatingPosZ);

			//기본 카메라 규격 대비 현재 카메라 규격에 따라 크기 조정
			float factor = (defaultCameraSize / curCam.orthographicSize) * (curCam.rect.height / defaultViewportSize);
			transform.localScale = defaultPivotScale * (1 + factor) / 2;

			//아이템이 카메라의 시야에서 벗어난다면 꺼준다.
			Vector2 curViewportPos = curCam.WorldToViewportPoint(curPivotTrans.position);
			// Viewport coordinates outside the open range 0..1 hide both images, so a point
			// exactly on an edge counts as outside.
			if(!GetActive()){
				if(curViewportPos.x < 1 && curViewportPos.x > 0 && curViewportPos.y < 1 && curViewportPos.y > 0)
					ChangeActive(true);
			}
			else{
				if (curViewportPos.x >= 1 || curViewportPos.x <= 0 || curViewportPos.y >= 1 || curViewportPos.y <= 0)
					ChangeActive(false);
			}
		}
		else
		{
			if (GetActive())
				ChangeActive(false);
		}
    }

    public void OnBeginDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
        st.isTouchEnabled = false;
        // Resize steps are measured from lastPos, the tracked corner's world position.
        lastPos = curPivotTrans.position;
    }
    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }
    private void SetDraggedPosition(PointerEventData data)
    {
        Vector3 newPos = curCam.ScreenToWorldPoint(data.position);
		newPos = new Vector3(newPos.x, newPos.y, floatingPosZ); //floatingPosZ getting closer to UICamera

        // Pointer movement of more than half a unit from lastPos on an axis becomes a step of +1
        // or -1; smaller moves give 0.
        int diffX = 0;
        int diffY = 0;

        //시야각도와 조절바의 비율에 따라 0.5를 더 뺌
        if (newPos.x - lastPos.x > 0.5){
            diffX = 1;
        }
        else if (newPos.x - lastPos.x < -0.5){
            diffX = -1;
        }
        if (newPos.y - lastPos.y > 0.5){
            diffY = 1;
        }
        else if (newPos.y - lastPos.y < -0.5){
            diffY = -1;
        }

        // lastPos resets only after a resize call, so small moves add up until one crosses the
        // threshold.
        if (curItem.GetComponent<Item>().scalingType == ItemScalingType.VERTICAL && diffY != 0)
        {
            curItem.GetComponent<Item>().ResizeItem(0, diffY, gameObject);
            lastPos = curPivotTrans.position;
        }
        else if (curItem.GetComponent<Item>().scalingType == ItemScalingType.HORIZONTAL && diffX != 0)
        {
            curItem.GetComponent<Item>().ResizeItem(diffX, 0, gameObject);
            lastPos = curPivotTrans.position;
        }
        else if (curItem.GetComponent<Item>().scalingType == ItemScalingType.BOTH)
        {
            // A free resize must follow the handle's diagonal: LT and RB need x and y steps of
            // opposite sign, LB and RT of the same sign. On RT, (+0.7, +0.8) gives (1, 1) and
            // resizes, while (+0.7, 0) gives a zero product and nothing happens.
            if (((pivotType == PivotType.LT || pivotType == PivotType.RB) && diffX * diffY < 0) ||
                ((pivotType == PivotType.LB || pivotType == PivotType.RT) && diffX * diffY > 0))
            {
                curItem.GetComponent<Item>().ResizeItem(diffX, diffY, gameObject);
                lastPos = curPivotTrans.position;
            }
        }
    }
    public void OnEndDrag(PointerEventData data)
    {
        st.isTouchEnabled = true;

        if (gm != null)
        {
            gm.CheckGoalAchieved(true, true);
        }
    }

    /// <summary>
    /// LateUpdate and the drag handlers read the camera, tracked transform and item set here.
    /// </summary>
    public void ChangeMaySetActive(bool maySetActive, Camera curCam, Transform curPivotTrans, Transform curItem)
	{
		this.maySetActive = maySetActive;
		this.curCam = curCam;
		this.curPivotTrans = curPivotTrans;
		this.curItem = curItem;
	}
	/// <summary>
	/// Toggles tracking but keeps the camera, transform and item from the last ChangeMaySetActive
	/// call.
	/// </summary>
	public void JustChangeMaySetActive(bool maySetActive){
		this.maySetActive = maySetActive;
	}
    private void ChangeActive(bool active)
    {
        childImage.enabled = active;
        parentImage.enabled = active;
    }
    private bool GetActive()
    {
        // Visibility is judged from the parent image alone.
        return (parentImage.enabled) ? true : false;
    }
    /// <summary>
    /// Touch is locked on press, before any drag begins, and unlocked on release.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        st.isTouchEnabled = false;
        lastPos = curPivotTrans.position;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        st.isTouchEnabled = true;
    }
}
