using UnityEngine;

public class MidnightMist : MonoBehaviour
{
    public float multiplier = 1f;

    private void Start()
    {
        ParticleSystem component = GetComponent<ParticleSystem>();
        if (component != null)
        {
            float num = Screen.width / ScreenTouch.BASE_SCREEN_WIDTH;
            float num2 = Screen.height / ScreenTouch.BASE_SCREEN_HEIGHT;
            ParticleSystem.ShapeModule shape = component.shape;
            Vector3 scale = shape.scale;
            // Z stays unscaled because the screen only gives width and height ratios.
            Vector3 b = new Vector3(scale.x * num, scale.y * num2, scale.z);
            // Multiplier 0 keeps the original scale and 1 applies the full screen stretch.
            shape.scale = (1f - multiplier) * scale + multiplier * b;
        }
    }
}
