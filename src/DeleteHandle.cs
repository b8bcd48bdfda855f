/*
 * Places a removal handle over the selected item. Each LateUpdate it takes a point beside the
 * item's pivots, converts it from the item's camera into UI-camera space, and scales the handle
 * with that camera's zoom. ChangeMaySetActive must supply the camera, pivots and item before the
 * handle can follow them, and JustChangeMaySetActive later toggles it without changing those
 * targets. The handle counts as shown when its two Images are enabled, which happens only while
 * the anchor point lies strictly inside the camera's viewport. A press and release over the handle
 * blocks screen touch during the press. On release, ScreenTouch returns the selected item to the
 * shelf and GoalManager re-checks the goals.
 */
using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class DeleteHandle : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private ScreenTouch st;
        /// <summary>
        /// Changed only through ChangeMaySetActive or JustChangeMaySetActive; while false,
        /// LateUpdate skips positioning and hides the handle.
        /// </summary>
        private bool maySetActive;
        /// <summary>
        /// Set on press and enter and cleared on exit, so a release after the pointer has left the
        /// handle removes nothing.
        /// </summary>
        private bool isHovering;
        private Vector2 handlePos = Vector2.zero;
        private Image childImage, parentImage; // used to actiavte or deactivate the remove handle.
        /// <summary>
        /// Cached from the item's Item component in ChangeMaySetActive; selects the anchor formula
        /// and rotation used in LateUpdate.
        /// </summary>
        private ItemScalingType curItemType;
        private GoalManager gm;

        private Camera UICamera;
        public Camera curCam;
        /// <summary>
        /// Every placement uses this z, so the handle stays on the floating canvas plane whatever
        /// depth the camera conversion yields.
        /// </summary>
        private float floatingPosZ;

        /// <summary>
        /// Baseline captured once in Start; LateUpdate always scales and rotates from these values,
        /// never from the current ones.
        /// </summary>
        private Vector3 defaultHandleScale;
        private Quaternion defaultRotation;

        /// <summary>
        /// Zoom and viewport height of the World2 camera at Start, the reference that LateUpdate's
        /// scale ratio compares curCam against.
        /// </summary>
        private float defaultCameraSize;
        private float defaultViewportSize;

        private Transform curPivot1Trans; // it is topright for cup and topleft for table.
        private Transform curPivot2Trans; // it is bottomleft for cup and topright for table.
        private Transform curItem;
        private AudioSource UICloseASRC;

        void Start()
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

            Camera cam = GameObject.Find("World2").transform.Find("Camera").GetComponent<Camera>();
            defaultCameraSize = cam.orthographicSize;
            defaultViewportSize = cam.rect.height;

            // The close sound source is optional; OnPointerUp plays it only when found.
            if (GameObject.Find("UI Close ASRC"))
            {
                UICloseASRC = GameObject.Find("UI Close ASRC").GetComponent<AudioSource>();
            }
        }

        /// <summary>
        /// Runs after Update so the handle follows pivot positions that moved earlier in the same
        /// frame.
        /// </summary>
        void LateUpdate()
        {
            if (maySetActive)
            {
                if (curItemType == ItemScalingType.VERTICAL)
                {
                    // Half a world unit left of pivot1, centred vertically: pivot1 (3, 4) and
                    // pivot2 (1, 0) give (2.5, 2).
                    handlePos = new Vector2(curPivot1Trans.position.x - 0.5f, (curPivot1Trans.position.y + curPivot2Trans.position.y) / 2);
                }
                else if (curItemType == ItemScalingType.HORIZONTAL)
                {
                    // Centred horizontally, half a unit above pivot2: pivot1 (4, 2) and pivot2 (0,
                    // 1) give (2, 1.5).
                    handlePos = new Vector2((curPivot1Trans.position.x + curPivot2Trans.position.x) / 2, curPivot2Trans.position.y + 0.5f);
                }
                else // for gift box.
                {
                    handlePos = new Vector2(curPivot1Trans.position.x, (curPivot1Trans.position.y + curPivot2Trans.position.y) / 2);
                }

                // World to screen through the item's camera, then screen to world through the UI
                // camera, so the handle overlays the item on the UI layer.
                Vector2 screenPos = curCam.WorldToScreenPoint(handlePos);
                Vector2 UIPos = UICamera.ScreenToWorldPoint(screenPos);

                if (curItemType == ItemScalingType.HORIZONTAL)
                {
                    // Horizontal items get the handle turned a further -90 degrees about z.
                    Vector3 newRotation = defaultRotation.eulerAngles + new Vector3(0, 0, -90);
                    transform.SetPositionAndRotation(new Vector3(UIPos.x, UIPos.y, floatingPosZ), Quaternion.Euler(newRotation));
                }
                else
                {
                    transform.SetPositionAndRotation(new Vector3(UIPos.x, UIPos.y, floatingPosZ), defaultRotation);
                }

                // Zoom relative to the default, weighted by viewport height: default size 5 and
                // height 1 with curCam size 10 and height 0.5 give ratio 0.25, so scale is 0.625
                // of default; equal settings give ratio 1 and the default scale.
                float ratio = (((defaultCameraSize / curCam.orthographicSize) * curCam.rect.height)) / defaultViewportSize;
                transform.localScale = defaultHandleScale * (1 + ratio) / 2;

                // Visibility tests the anchor point, not the handle's extent; the strict
                // comparisons treat a point on the viewport edge as outside.
                Vector2 viewPosition = curCam.WorldToViewportPoint(handlePos);
                if (!GetActive())
                {
                    if (viewPosition.x < 1 && viewPosition.x > 0 && viewPosition.y < 1 && viewPosition.y > 0)
                    {
                        ChangeActive(true);
                    }
                }
                else // is Active.
                {
                    if (viewPosition.x >= 1 || viewPosition.x <= 0 || viewPosition.y >= 1 || viewPosition.y <= 0)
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
        /// curItem must carry an Item component, because its scalingType is read immediately.
        /// </summary>
        public void ChangeMaySetActive(bool maySetActive, Camera curCam, Transform curPivot1Trans, Transform curPivot2Trans, Transform curItem)
        {
            this.maySetActive = maySetActive;
            this.curCam = curCam;
            this.curPivot1Trans = curPivot1Trans;
            this.curPivot2Trans = curPivot2Trans;
            this.curItem = curItem;
            this.curItemType = curItem.GetComponent<Item>().scalingType;
        }

        /// <summary>
        /// Keeps the previous camera, pivots and item, so enabling through this relies on an
        /// earlier ChangeMaySetActive call.
        /// </summary>
        public void JustChangeMaySetActive(bool maySetActive)
        {
            this.maySetActive = maySetActive;
        }

        /// <summary>
        /// Both images switch together; GetActive reads only parentImage.
        /// </summary>
        void ChangeActive(bool active)
        {
            childImage.enabled = active;
            parentImage.enabled = active;
        }

        bool GetActive()
        {
            if (parentImage.enabled)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns ScreenTouch input off for the length of the press; OnPointerUp turns it back on.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (st.isTouchEnabled)
            {
                st.isTouchEnabled = false;
            }
            isHovering = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Touch is restored on every release, including one made after the pointer left the
            // handle.
            st.isTouchEnabled = true;
            if (isHovering)
            {
                if (UICloseASRC != null)
                {
                    UICloseASRC.Play();
                }
                st.ReturnCurSelectedItemToShelf();

                if(gm != null)
                {
                    gm.CheckGoalAchieved(true, true);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isHovering = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHovering = false;
        }
    }
