/*
 * At start, stretches the attached particle system's emission shape in x and y by the
 * screen-to-base size ratios, blended with the original scale by multiplier.
 */
using UnityEngine;

public class MidnightMist : MonoBehaviour
{
    public float multiplier = 1f;

    private void Start()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            float ratioX = Screen.width / ScreenTouch.BASE_SCREEN_WIDTH;
            float ratioY = Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT;
            ParticleSystem.ShapeModule shape = ps.shape;
            Vector3 scale = shape.scale;
            Vector3 stretchedScale = new Vector3(scale.x * ratioX, scale.y * ratioY, scale.z);
            // A multiplier of 0 keeps the original scale and 1 keeps the stretched one; x 10,
            // ratioX 2 and multiplier 0.5 give 15.
            shape.scale = (1f - multiplier) * scale + multiplier * stretchedScale;
        }
    }
}
