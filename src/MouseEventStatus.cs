/// <summary>
/// Marks a mouse event as none, the first one or a successive one.
/// </summary>
public enum MouseEventStatus
{
    NONE,
    FIRST,
    SUCCESIVE
}
