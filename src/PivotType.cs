/// <summary>
/// Resize handle position: corners (left/right + top/bottom) and edges.
/// </summary>
public enum PivotType
{
    LT,
    LB,
    RT,
    RB,
    L,
    R,
    T,
    B
}
