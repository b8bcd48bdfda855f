/// <summary>
/// Picks what to act on: width, height, or both at once.
/// </summary>
public enum Direction
{
    BOTH,
    WIDTH,
    HEIGHT
}
