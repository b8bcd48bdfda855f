// Stand-in for the Standard Assets image effects, GlitchEffect and Noise: hold their settings, render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour { public float intensity; }
    public class Blur : MonoBehaviour { }
    public class BlurOptimized : MonoBehaviour { public float blurSize; public int blurIterations; }
    public class VignetteAndChromaticAberration : MonoBehaviour { public float blurSpread; public float chromaticAberration; }
}

public class GlitchEffect : MonoBehaviour { public float intensity; }

public class Noise : MonoBehaviour { public float grainIntensityMax; public float grainSize; }
