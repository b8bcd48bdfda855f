/*
 * Draggable panel that the player flicks off the screen. While held, it follows the pointer inside
 * a padded screen area and averages the last three nonzero drag velocities. After release,
 * FixedUpdate moves it as a damped spring toward the point where the drag began, with a rolling
 * sound that scales with its speed. Once it leaves the screen by more than the margin,
 * OnOutOfBounds plays the wipe sound, notifies MidnightManager and any MidnightEvent, and starts
 * the fade-out. Any drag after the first clears MidnightManager's wipingSuccess.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WipeablePanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject wipeableText;
    public AudioSource ASRC;
    public AudioSource wipedASRC;
    public Animator anim;

    /// <summary>
    /// Negative, so the force in FixedUpdate points back toward center; Start scales it by screen
    /// area.
    /// </summary>
    public float gravity = -4.9f;

    public bool isFirstTouch = true;

    private bool isBeingDragged = true;

    public MidnightEvent midnightEvent;

    //벽 튕기는 효과와 관련된 상수
    private static float paddingX = 100f;
    private static float paddingY = 100f;
    /// <summary>
    /// The distance in pixels the panel must pass beyond a screen edge before it counts as wiped.
    /// </summary>
    private static float margin = 300f;

    //공 날리는 효과와 관련된 상수
    private static float throwingForce = 18f;
    /// <summary>
    /// Velocity is multiplied by this every physics step, so it loses about 4 percent per step.
    /// </summary>
    private static float airResistance = 0.96f;
    private static float velThreshold = 0.001f; //공의 움직임을 멈추게 하는 minimum velocity
    private static float maxVolume = 0.8f;

    private Vector3 lastPos; //dragging이 끝났을 때의 직전 위치
    private Vector3 lastVel; //드래그 이후의 속도
    private Vector3 center; //공이 수렴하려는 정차위치

    private RectTransform rt;
    private Camera mainCamera;

    private MidnightManager midnightManager;

    private bool outOfBounds = false;

    //속도가 유지되는 VelArray
    private static int velArrSize = 3;
    /// <summary>
    /// Ring buffer of recent drag velocities; zero entries are left out of the average.
    /// </summary>
    private Vector3[] velArr;
    private int velArrIndex = 0;

    void Start(){
        mainCamera = GameObject.Find("Midnight Camera").GetComponent<Camera>();
        midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        wipedASRC = GameObject.Find("Wiped ASRC").GetComponent<AudioSource>();
        rt = GetComponent<RectTransform>();
        anim.enabled = false;

        //중력 값에 Screen 변수에 곱해짐
        float scale = (Screen.width * Screen.height) / (ScreenTouch.BASE_SCREEN_WIDTH * ScreenTouch.BASE_SCREEN_HEIGHT);
        // Averaged with 1 to soften the effect; a screen with twice the base area gives (2 + 1) *
        // 0.5 = 1.5 and a gravity of -7.35.
        scale = (scale + 1) * 0.5f;
        gravity = gravity * scale;

        velArr = new Vector3[velArrSize];
    }
    void FixedUpdate(){
        if (!outOfBounds){
            // Below velThreshold the panel stays where it is and the volume halves each step.
            if (lastVel.magnitude > velThreshold){
                if (isBeingDragged)
                {
                    // While held, only the volume follows the drag speed, capped at 80 percent of
                    // maxVolume; SetDraggedPosition sets the position.
                    ASRC.volume = Mathf.Clamp(Mathf.Lerp(ASRC.volume, lastVel.magnitude / 4f, 0.5f), 0f, maxVolume * 0.8f);
                }
                else
                {
                    // Acceleration is the offset from center times the negative gravity, so the
                    // panel is pulled back, and airResistance damps the swing.
                    lastVel = (lastVel) + (rt.position - center) * gravity * Time.deltaTime;
                    lastVel *= airResistance;
                    Vector3 newPos = new Vector3(rt.position.x + lastVel.x * Time.deltaTime, rt.position.y + lastVel.y * Time.deltaTime, 0);
                    rt.position = newPos;
                    rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0);

                    //현재의 속도에 따라 효과음(구르는 공 소리)의 출력량을 조절
                    ASRC.volume = Mathf.Clamp(Mathf.Lerp(ASRC.volume, lastVel.magnitude / 4f, 0.5f), 0f, maxVolume);

                    // The out-of-bounds test projects the new position at a z of 5.
                    newPos = new Vector3(newPos.x, newPos.y, 5.0f);
                    Vector3 worldToScreenPos = mainCamera.WorldToScreenPoint(newPos);
                    if (worldToScreenPos.x < -margin || worldToScreenPos.x > Screen.width + margin ||
                        worldToScreenPos.y < -margin || worldToScreenPos.y > Screen.height + margin)
                    {
                        OnOutOfBounds();
                    }
                }
            }
            else{
                ASRC.volume = Mathf.Lerp(ASRC.volume, 0f, 0.5f);
            }
        }
    }

    //IBeginDragHandler, IEndDragHandler 구현 메소드
    public void OnBeginDrag(PointerEventData eventData){
        // The spot where this drag begins is the rest point the panel is pulled back toward after
        // release.
        center = rt.position;
        lastPos = center;
        isBeingDragged = true;

        // Only the first drag leaves MidnightManager's wipingSuccess untouched.
        if (isFirstTouch)
        {
            isFirstTouch = false;
        }
        else
        {
            midnightManager.wipingSuccess = false;
        }

        //초기 위치 설정
        SetDraggedPosition(eventData);
    }
    public void OnDrag(PointerEventData eventData){
        SetDraggedPosition(eventData);
    }
    public void SetDraggedPosition(PointerEventData eventData){
        //로컬 카메라와 마우스 포지션을 연동
        //단, 해당 오브젝트의 크기를 고려해서 주어진 padding을 바운더리로 정함
        //rt.sizeDelta를 통해 해당 오브젝트의 width, height를 알아올 수 있지만
        //anchorMax를 0,0으로 설정했다는 점을 감안하고 직접 입력
        float xPos = Mathf.Clamp(eventData.position.x, paddingX, Screen.width - paddingX);
        float yPos = Mathf.Clamp(eventData.position.y, paddingY, Screen.height - paddingY);

        // The clamped screen point is converted at a depth of 15 from the Midnight camera.
        Vector3 newPos = mainCamera.ScreenToWorldPoint(new Vector3(xPos, yPos, 15.0f));
        rt.position = newPos;

        //(현재 마우스 포인터에 위치한 공의 위치 - 마우스 포인터의 직전 공 위치)는 공이 드래그 이후에 갖는 초기 velocity가 됨
        Vector3 curVel = (newPos - lastPos) * throwingForce;
        curVel = new Vector3(curVel.x, curVel.y, 0);

        //속도값을 velocity 배열에 넣고, 인덱스를 증가시킴
        velArr[velArrIndex] = curVel;
        velArrIndex = (velArrIndex + 1) % velArrSize;

        // Averages only the nonzero entries; velocities (3,0) and (5,0) with one unused zero slot
        // average to (4,0).
        int nonZero = 0;
        Vector3 sum = new Vector3();
        foreach (Vector3 v in velArr)
        {
            if (v != Vector3.zero)
            {
                nonZero++;
                sum += v;
            }
        }
        lastVel = sum / nonZero;

        lastPos = newPos;
        // Keeps local z at 0 after the world-space move.
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0);
    }
    public void OnEndDrag(PointerEventData eventData){
        isBeingDragged = false;
    }

    public void SetText(string text)
    {
        wipeableText.GetComponent<Text>().text = text;
    }

    /// <summary>
    /// Sets outOfBounds so FixedUpdate stops moving the panel, hides the text and plays the
    /// Fade-out trigger.
    /// </summary>
    public void OnOutOfBounds()
    {
        wipedASRC.pitch = 1f + Random.Range(-0.2f, 0.2f);
        wipedASRC.Play();
        midnightManager.OnZoomInTextDestroyed();
        outOfBounds = true;
        wipeableText.SetActive(false);
        anim.enabled = true;
        anim.SetTrigger("Fade-out");
        if (midnightEvent != null)
        {
            midnightEvent.TriggerEvent(MidnightEventTrigger.WIPEABLE_WIPED, false);
        }
    }
    /// <summary>
    /// Destroys the whole panel object.
    /// </summary>
    public void DestoryIt()
    {
        Destroy(gameObject);
    }
}
