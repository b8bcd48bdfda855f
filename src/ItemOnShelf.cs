/*
 * Shelf slot that lets the player drag copies of a prefab out of a UI shelf into one of the
 * numbered world areas. A drag starts only while the ScreenTouch touch flag is on and the count is
 * above zero. It then clears that flag, instantiates the prefab and a floating UI copy, and takes
 * one from the count. During the drag, SetDraggedPosition shows the floating copy over quadrants 1
 * and 5 and otherwise shows the real item, reparented into the matching "World" object. On release
 * over 1 or 5 both copies are destroyed and the count restored; elsewhere the item goes to
 * StageManager and goals are rechecked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ItemOnShelf :
	MonoBehaviour,
	IBeginDragHandler,
	IDragHandler,
	IEndDragHandler,
    IPointerDownHandler,
    IPointerUpHandler
{
	//싱글톤
	private ScreenTouch st;
	private Viewport vm;
	private GoalManager gm;
	private StageManager sm;
    private AudioSource asrc;
    /// <summary>
    /// Static, so the clips are shared by every slot; each slot's Start loads them again from
    /// Resources.
    /// </summary>
    private static AudioClip SOUND_SELECT;
    private static AudioClip SOUND_UNSELECT;
    private static AudioClip SOUND_EMPTY;

	//ItemImage와 연관
	private float activatedAlpha = 1f;
	/// <summary>
	/// Applied to the icon and count text only when the count is exactly zero; any other count,
	/// negative included, uses activatedAlpha.
	/// </summary>
	private float deactivatedAlpha = 0.25f;

	private Camera UICamera;
	/// <summary>
	/// Depth of the floating canvas; the floating copy is placed at this z instead of the depth the
	/// UI camera conversion returns.
	/// </summary>
	private float floatingPosZ;

    public GameObject targetItemObject; //shelf에서 obj를 instantiate하기 위한 target원본
	private GameObject realItem; //shelf에서 instantiate된 실제 item
	private GameObject floatingItem; //마우스를 따라다니는 floating Item
	private Image itemImage;
	private Text itemCountText;
	public int itemCount;
	public int maxItemCount;

	/// <summary>
	/// Screen-pixel bounds the pointer is clamped to before it is converted for the floating copy;
	/// Start sets them from the padding.
	/// </summary>
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;

	//애니메이션 관리변수
	private bool beingDragged = false; //드래그 되고있는 상태

	private void Awake() {
        itemImage = GetComponent<Image>();
        itemCountText = transform.Find("Item Count Text").GetComponent<Text>();

        // Stops with an exception when the prefab field is unassigned or the count child has no
        // Text component.
        if (targetItemObject == null || itemCountText == null)
        {
            throw new System.NullReferenceException();
        }
	}

    // Use this for initialization
    void Start()
    {
        if (GameObject.Find("Game Manager"))
        {
            st = GameObject.Find("Game Manager").GetComponent<ScreenTouch>();
            vm = GameObject.Find("Game Manager").GetComponent<Viewport>();
            gm = GameObject.Find("Game Manager").GetComponent<GoalManager>();
            sm = GameObject.Find("Game Manager").GetComponent<StageManager>();
        }
        asrc = GetComponent<AudioSource>();
        SOUND_SELECT = Resources.Load("Sounds/Retro UI Sounds/Select/ui_select_1") as AudioClip;
        SOUND_UNSELECT = Resources.Load("Sounds/Retro UI Sounds/Select/ui_select_2") as AudioClip;
        SOUND_EMPTY = Resources.Load("Sounds/Retro UI Sounds/Error/ui_error_4") as AudioClip;
        // ScreenTouch and Viewport are required here; GoalManager and StageManager are not
        // checked.
        if (st == null || vm == null)
        {
            throw new System.NullReferenceException();
        }

        // Padding is vm.w times one percent of the screen width; with vm.w of 2 on a
        // 1000-pixel-wide screen it is 20, so x is clamped to 20..980.
        float padding = vm.w * Screen.width * 0.01f;
        minX = padding;
        minY = padding;
        maxX = Screen.width - padding;
        maxY = Screen.height - padding;

		itemCountText.text = "x" + itemCount;

        //UI Camera와 해당 camera에 가까운 z축값을 찾음
		UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		floatingPosZ = GameObject.Find("Item Floating Canvas").transform.position.z;
    }

    //IBeginDragHandler, IDragHandler, IEndDragHandler 구현 메소드
    public void OnBeginDrag(PointerEventData eventData)
    {
		// Returns while another interaction holds the touch lock or the count is empty; realItem
		// then stays null, so OnDrag and OnEndDrag for this gesture do nothing.
		if (!st.isTouchEnabled || itemCount <= 0){
            return;
        }

        // The touch lock is held for the whole drag; OnEndDrag releases it.
        st.isTouchEnabled = false;

        realItem = Instantiate(targetItemObject);
        realItem.name = targetItemObject.name;
		realItem.GetComponent<Item>().ParentItemOnShelf = GetComponent<ItemOnShelf>();

		floatingItem = realItem.GetComponent<Item>().RequestFloatingItem(0);
		floatingItem.transform.SetParent(GameObject.Find("Item Floating Canvas").transform);

		// Both copies start hidden; the SetDraggedPosition call below activates whichever one fits
		// the pointer's quadrant.
		realItem.SetActive(false);
        floatingItem.SetActive(false);
        // The count drops at drag start, so the shelf shows the item as taken while it is held; a
        // drop on quadrant 1 or 5 adds it back.
        ChangeItemCount(-1);

        //초기 위치 설정
        SetDraggedPosition(eventData);

		//드래깅 상태로 변경
		beingDragged = true;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (realItem != null && floatingItem != null && beingDragged)
        {
            SetDraggedPosition(eventData);
        }
    }
    public void SetDraggedPosition(PointerEventData eventData)
    {
		//바깥영역에서 드래깅이 일어나고 있으면 floatingItem으로 표시
		//그 외의 경우는 실제 item이 표시
		int quadrant = vm.GetQuadrant(eventData.position);
		float xPos = Mathf.Clamp(eventData.position.x, minX, maxX);
		float yPos = Mathf.Clamp(eventData.position.y, minY, maxY);
		Vector2 mousePos = UICamera.ScreenToWorldPoint(new Vector3(xPos, yPos));

		// Quadrants 1 and 5 show the floating UI copy; any other value is treated as a world area
		// named "World" plus the quadrant number.
		if (quadrant == 1 || quadrant == 5)
		{
	        RectTransform floatingRT = floatingItem.GetComponent<RectTransform>();
	        if (!floatingItem.activeInHierarchy){
	            floatingItem.SetActive(true);
	        }
	        if (realItem.activeInHierarchy){
	            realItem.SetActive(false);
	        }
			floatingRT.transform.position = new Vector3(mousePos.x, mousePos.y, floatingPosZ);
			floatingRT.transform.rotation = floatingItem.transform.parent.rotation;
		}
		else
		{
	        if (floatingItem.activeInHierarchy){
	            floatingItem.SetActive(false);
	        }
	        if (!realItem.activeInHierarchy){
	            realItem.SetActive(true);
	        }

            // Reparents only when the item enters a different world, moving the item and its
            // direct children onto that world's layer; deeper descendants keep their old layer.
            if (realItem.transform.parent == null || realItem.transform.parent.name != "World" + quadrant)
            {
                realItem.transform.SetParent(GameObject.Find("World" + quadrant).transform);
                realItem.layer = LayerMask.NameToLayer("World" + quadrant);
                if (realItem.transform.childCount > 0)
                {
                    for (int i = 0; i < realItem.transform.childCount; i++)
                    {
                        realItem.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("World" + quadrant);
                    }
                }
            }

	        //realItem을 드롭하려는 월드의 카메라(오브젝트 레이어로 undefined되었을 경우 null)
			Camera curCam = realItem.transform.parent.Find("Camera").GetComponent<Camera>();

			//해당 월드의 카메라에서의 현재 마우스 위치(허공에 정의된 점)
			Vector3 worldMousePos = curCam.ScreenToWorldPoint(eventData.position);
			Transform worldTrans = realItem.transform.parent;

			//마우스 포인터와 realItem의 실좌표를 연동시킴
			//다만, 월드 영역보다 더 넘어갈 수 없도록 설정
			Vector2 itemSize = realItem.GetComponent<RectTransform>().sizeDelta;
			// Keeps the item's far edge inside the world's GRID_SIZE square and truncates to whole
			// units; with the world at x 0, GRID_SIZE 10 and width 3, x stays in 0..7, and a
			// pointer at 8.6 gives 7.
			int xPos1 = (int) Mathf.Clamp(worldMousePos.x, worldTrans.position.x, 
				worldTrans.position.x + ScreenTouch.GRID_SIZE - itemSize.x);
			int yPos1 = (int) Mathf.Clamp(worldMousePos.y, worldTrans.position.y, 
				worldTrans.position.y + ScreenTouch.GRID_SIZE - itemSize.y);
			realItem.transform.position = new Vector3(xPos1, yPos1, 0);
		}
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // Only a drag that started (and so locked touch) releases it.
        if (realItem == null || floatingItem == null) {
            return;
        }
        st.isTouchEnabled = true;

        //END DRAGGING SOUND
        asrc.clip = SOUND_UNSELECT;
        asrc.Play();

		// The quadrant comes from the release position, not from where the item was last shown.
		int quadrant = vm.GetQuadrant(eventData.position);
		//원래 위치로 되돌림
		if (quadrant == 1 || quadrant == 5)
		{
	        Destroy(floatingItem);
	        Destroy(realItem);
            ChangeItemCount(1);
	    }
	    else{
	        // The real item stays alive here and is handed to StageManager.
	        Destroy(floatingItem);

	        //주어진 아이템을 소진했다면, Shelf의 총 아이템 개수를 줄임
	        //item을 리스트에 추가함
	        sm.AfterItemDropped(realItem);

	        //새로 들어온 아이템에 의해 Goal을 충족했을 수도 있으니 체크함
	        if (gm != null){
	            gm.CheckGoalAchieved(true, true);
	        }
	    }
        // With these cleared, a later OnDrag or OnEndDrag does nothing until the next successful
        // OnBeginDrag.
        realItem = null;
        floatingItem = null;
		beingDragged = false;
    }
    /// <summary>
    /// Adds amount, negative to take, with no bounds, and redraws the label as "x" plus the count.
    /// Alpha drops to deactivatedAlpha only at exactly zero.
    /// </summary>
    public void ChangeItemCount(int amount)
    {
		itemCount += amount;
		itemCountText.text = "x" + itemCount;

		//All alpha related modulation
		Color oldImageColor = itemImage.color;
		Color oldTextColor = itemCountText.color;
		if (itemCount == 0){
			itemImage.color = new Color(oldImageColor.r, oldImageColor.g, oldImageColor.b, deactivatedAlpha);
			itemCountText.color = new Color(oldTextColor.r, oldTextColor.g, oldTextColor.b, deactivatedAlpha);
		}
		else{
			itemImage.color = new Color(oldImageColor.r, oldImageColor.g, oldImageColor.b, activatedAlpha);
			itemCountText.color = new Color(oldTextColor.r, oldTextColor.g, oldTextColor.b, activatedAlpha);
		}
    }
    /// <summary>
    /// Sets the total that ItemShelf sums in GetTotalItemNum; the current count is left unchanged.
    /// </summary>
    public void SetMaxItemCount(int amount)
    {
        maxItemCount = amount;
    }
    public void SetItemCountColor(Color col)
    {
        itemCountText.color = col;
    }

    /// <summary>
    /// Forwards the press to ScreenTouch as a non-release event. It plays the error clip when the
    /// count is zero and the select clip otherwise, whether or not touch is locked.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        st.OnMouseEvent(eventData.position, false);
        if (itemCount == 0)
        {
            asrc.clip = SOUND_EMPTY;
        }
        else
        {
            //BEGIN DRAGGING SOUND
            asrc.clip = SOUND_SELECT;
        }
        asrc.Play();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        st.OnMouseEvent(eventData.position, true);
    }
}
