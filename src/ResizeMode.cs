/// <summary>
/// Picks one of two resize modes, SCALE or DELTA, by name.
/// </summary>
public enum ResizeMode
{
    SCALE,
    DELTA
}
