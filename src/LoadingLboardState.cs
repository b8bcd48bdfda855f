/// <summary>
/// Holds one of two LoadingLboardState values, IDLE or FAILED, as named.
/// </summary>
public enum LoadingLboardState
{
    IDLE,
    FAILED
}
