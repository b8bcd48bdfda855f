/*
 * On each left mouse press, converts the cursor to world coordinates through World2's camera and
 * logs the name and tag of any 2D collider on the World2 layer under it.
 */
using UnityEngine;

public class Collider2DTest : MonoBehaviour
{
    void Start()
    {
    
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0)) {
            Camera world2Cam = GameObject.Find("World2").transform.Find("Camera").GetComponent<Camera>();
            Vector2 touchpos = world2Cam.ScreenToWorldPoint(Input.mousePosition);
            LayerMask mask = LayerMask.GetMask(new string[] { "World2" });
            RaycastHit2D hit = Physics2D.Raycast(touchpos, Vector2.zero, 100f, mask);   //world별 collide mask
            
            if(hit.collider != null) {
                Debug.Log(hit.collider.name + ", " + hit.collider.tag);
            }
        }
    }
}
