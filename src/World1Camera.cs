/*
 * Fades the sprites tagged WORLD1 GRID according to the camera's Y rotation. At exactly 0 and from
 * 270 to 360 degrees they keep their original alpha. Within 20 degrees after 0 or before 270 the
 * alpha is interpolated toward the original divided by 2.5, and in between it stays at that
 * reduced value. The fixAtHalf and fixAtFull flags make each constant state write the colors once,
 * while the two ramps rewrite them every frame.
 */
using UnityEngine;

public class World1Camera : MonoBehaviour {
    private SpriteRenderer[] world1GridArr;
    private Color originalColor;
    private float originalAlpha;
    private bool gridExist = false;

    private bool fixAtHalf = false;
    private bool fixAtFull = true;
    private float interpolAngle = 20;
    private float denominator = 2.5f;

    void Start () {
        GameObject[] world1GridObjArr = GameObject.FindGameObjectsWithTag("WORLD1 GRID");
        if (world1GridObjArr.Length > 0){
            world1GridArr = new SpriteRenderer[world1GridObjArr.Length];
            for (int i = 0; i < world1GridObjArr.Length; i++){
                world1GridArr[i] = world1GridObjArr[i].GetComponent<SpriteRenderer>();
            }
            // Every sprite takes the first sprite's color and alpha as its base.
            originalColor = world1GridArr[0].color;
            originalAlpha = originalColor.a;
            gridExist = true;
        }
	}

	void Update () {
        if (gridExist){
            float curAngle = transform.eulerAngles.y;
            // eulerAngles.y lies in 0..360, so exactly 0 and the range 270..360 fall to the
            // full-alpha branch.
            if (curAngle > 0 && curAngle < 270){
                if (curAngle < interpolAngle){
                    foreach(SpriteRenderer sp in world1GridArr){
                        // At 10 degrees t is 0.5, so an original alpha of 1 becomes Lerp(1, 0.4,
                        // 0.5) = 0.7.
                        float newAlpha = Mathf.Lerp(originalAlpha, originalAlpha / denominator, curAngle / interpolAngle);
                        sp.color = new Color(originalColor.r, originalColor.g, originalColor.b, newAlpha);
                    }
                    if (fixAtHalf){
                        fixAtHalf = false;
                    }
                    if (fixAtFull){
                        fixAtFull = false;
                    }
                }
                else if ((270 - curAngle) < interpolAngle){
                    foreach(SpriteRenderer sp in world1GridArr){
                        // Mirrors the first ramp, measured back from 270; at 260 degrees t is 0.5.
                        float newAlpha = Mathf.Lerp(originalAlpha, originalAlpha / denominator, (270 - curAngle) / interpolAngle);
                        sp.color = new Color(originalColor.r, originalColor.g, originalColor.b, newAlpha);
                    }
                    if (fixAtHalf){
                        fixAtHalf = false;
                    }
                    if (fixAtFull){
                        fixAtFull = false;
                    }
                }
                else{
                    // The reduced alpha is written once on entering this range and then left
                    // alone.
                    if (!fixAtHalf){
                        foreach(SpriteRenderer sp in world1GridArr){
                            sp.color = new Color(originalColor.r, originalColor.g, originalColor.b, originalAlpha / denominator);
                        }
                        fixAtHalf = true;
                    }
                    if (fixAtFull){
                        fixAtFull = false;
                    }
                }
            }
            else{
                if (!fixAtFull){
                    foreach(SpriteRenderer sp in world1GridArr){
                        sp.color = new Color(originalColor.r, originalColor.g, originalColor.b, originalAlpha);
                    }
                    if (fixAtHalf){
                        fixAtHalf = false;
                    }
                    fixAtFull = true;
                }
            }
        }
	}
}
