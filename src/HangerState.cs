/// <summary>
/// Three hanger states that can be set: idle, blinking or fading out.
/// </summary>
public enum HangerState
{
    IDLE,
    BLINKING,
    FADEOUT
}
