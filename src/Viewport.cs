/*
 * Splits a square, centered viewport region into four camera rects, one per World camera, and maps
 * touch positions to their quadrant. Awake sizes the region from the canvas and viewport panel and
 * puts the split at screen center; ResizeViewport moves the split, and GetQuadrant reads the same
 * origin, size and center, so it follows the latest resize.
 */
using UnityEngine;

public class Viewport : MonoBehaviour {
    public float w;
    public float h;
    public bool enableWorld2 = true;
    public bool enableWorld3 = true;
    public bool enableWorld4 = true;

    private float margin = 0.02f;
    private Vector2 vpOrigin, vpCenter;
    private Camera cam1, cam2, cam3, cam4;

	void Awake () {
        RectTransform viewportpanel = GameObject.Find("Viewport Panel").GetComponent<RectTransform>();
        RectTransform mainCanvas = GameObject.Find("Main Canvas").GetComponent<RectTransform>();

        float deviceRatio = (float)Screen.width / (float)Screen.height;
        float viewportWidth = 1040;
        // At 9:16 or wider the panel width scales by canvas height over 1920, otherwise by canvas
        // width over 1080.
        if (deviceRatio >= 9f / 16f)
        {
            viewportWidth = (mainCanvas.sizeDelta.y / 1920f) * viewportpanel.sizeDelta.x;
        }
        else
        {
            viewportWidth = (mainCanvas.sizeDelta.x / 1080f) * viewportpanel.sizeDelta.x;
        }
        // Fraction of canvas width left on each side: a 1080 canvas with a 1040 viewport gives
        // (1080 - 1040) / 1080 / 2, about 0.0185.
        margin = (mainCanvas.sizeDelta.x - viewportWidth) / mainCanvas.sizeDelta.x * 1.0f / 2;
        w = (mainCanvas.sizeDelta.x * (1.0f - (2 * margin))) / mainCanvas.sizeDelta.x;	//viewport 크기 격자 단위
        // The same canvas-unit width divided by canvas height, so the region is square in canvas
        // units.
        h = (mainCanvas.sizeDelta.x * (1.0f - (2 * margin))) / mainCanvas.sizeDelta.y;
        vpOrigin = new Vector2((1.0f - w) / 2, (1.0f - h) / 2);        //normalized screen coord
        vpCenter = new Vector2(Screen.width/2, Screen.height/2);  //screen pixel coord - 4분면 중앙 좌표
        cam1 = GameObject.Find("World1").transform.Find("Camera").GetComponent<Camera>();
        cam2 = GameObject.Find("World2").transform.Find("Camera").GetComponent<Camera>();
        cam3 = GameObject.Find("World3").transform.Find("Camera").GetComponent<Camera>();
        cam4 = GameObject.Find("World4").transform.Find("Camera").GetComponent<Camera>();
        
        ResizeViewport(vpCenter);
	}

    public void ResizeViewport(Vector2 newCenter)
    {
        // With the split stored normalized, World1 and World2 take the left and right above it,
        // World3 and World4 below it.
        vpCenter = new Vector2(newCenter.x / Screen.width, newCenter.y / Screen.height);	//converting from screen pixel coord into normalized screen coord
        cam1.rect = new Rect(
            vpOrigin.x, vpCenter.y,
            vpCenter.x - vpOrigin.x, vpOrigin.y + h - vpCenter.y
        );
        cam2.rect = new Rect(
            vpCenter.x, vpCenter.y,
            vpOrigin.x + w - vpCenter.x, vpOrigin.y + h - vpCenter.y
        );
        cam3.rect = new Rect(
            vpOrigin.x, vpOrigin.y,
            vpCenter.x - vpOrigin.x, vpCenter.y - vpOrigin.y
        );
        cam4.rect = new Rect(
            vpCenter.x, vpOrigin.y,
            vpOrigin.x + w - vpCenter.x, vpCenter.y - vpOrigin.y
        );
    }

    //터치하는 곳이 어느 World(사분면)에 해당하는지 반환 (맵 밖에 있으면 5 반환)
    public int GetQuadrant(Vector2 touchPos)
    {
        float tx = touchPos.x / Screen.width; //normalized screen coord
        float ty = touchPos.y / Screen.height;
        // Quadrant 1 is never filtered; 2 to 4 count only when their flag is set, else fall
        // through to 5. Low edges are inclusive and high edges exclusive.
        if (tx >= vpOrigin.x && tx < vpCenter.x && ty >= vpCenter.y && ty < vpOrigin.y + h)
        {
            return 1;
        }
        else if (tx >= vpCenter.x && tx < vpOrigin.x + w && ty >= vpCenter.y && ty < vpOrigin.y + h && enableWorld2)
        {
            return 2;
        }
        else if (tx >= vpOrigin.x && tx < vpCenter.x && ty >= vpOrigin.y && ty < vpCenter.y && enableWorld3)
        {
            return 3;
        }
        else if (tx >= vpCenter.x && tx < vpOrigin.x + w && ty >= vpOrigin.y && ty < vpCenter.y && enableWorld4)
        {
            return 4;
        }
        return 5;
    }

    public Vector2 GetVpOrigin()
    {
        return vpOrigin;
    }
}
