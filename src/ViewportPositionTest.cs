using UnityEngine;

public class ViewportPositionTest : MonoBehaviour {

	void Start () {
        // Expects a sibling named "Camera" under the same parent.
        Camera cam = transform.parent.Find("Camera").GetComponent<Camera>();
        Debug.Log("World to screen point : " + cam.WorldToScreenPoint(transform.position));	//같은 앵커 기준. 픽셀 좌표 단위
        Debug.Log("World to viewport point : " + cam.WorldToViewportPoint(transform.position));//앵커 상관없이 normalized 스크린 좌표 단위 - normalized screen coordinate	(상대좌표)
    }

	void Update () {
	
	}
}
